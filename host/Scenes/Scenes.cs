// Registers the scene builders by name, in build order (index 0..4): SplashScreen, Loading,
// Home, Game, Tutorial. Each builder is a `public static void Build()` of its scene class.
using UnityEngine;

public static class Scenes
{
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("SplashScreen", SplashScene.Build);
		EngineHost.RegisterScene("Loading", LoadingScene.Build);
		EngineHost.RegisterScene("Home", HomeScene.Build);
		EngineHost.RegisterScene("Game", GameScene.Build);
		EngineHost.RegisterScene("Tutorial", TutorialScene.Build);
	}
}
