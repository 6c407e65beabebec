// The Loading scene: CameraLoadingScene on the camera (goes on to GlobalVariables.currentLoadingScene,
// else Home), LoadingScreenOrientationManager laying out the background, logo and label, and the
// spinning LoadingScript.
using UnityEngine;
using static SceneKit;

public static class LoadingScene
{
	public static void Build()
	{
		EnsureManagers();
		GameObject root = NewUIRoot(null, "UI Root");
		Camera cam = AddCamera(root, "Camera", true);
		cam.gameObject.AddComponent<CameraLoadingScene>();

		LoadingScreenOrientationManager layout = NewObject<LoadingScreenOrientationManager>(root, "Orientation");
		layout.background = AddTexture(root, "Background", 1280, 1280);
		layout.logo = AddTexture(root, "Logo", 262, 200);
		layout.label = AddLabel(root, "LoadingLabel", "Loading...", 490, 50);
		AddSprite(root, "Spinner", null, "loading", 64, 64).gameObject.AddComponent<LoadingScript>();
	}
}
