// The SplashScreen scene (build index 0): the persistent managers (SceneKit.EnsureManagers) and
// the intro screen, MagmaIntroScreen: the promoted games' list (a UIScrollView with a UIWrapContent
// filled with intro list buttons), the loading bar and its percentage, the background, and the
// "IntroPlay" button that goes on to Home once loaded (as Escape does).
using UnityEngine;
using static SceneKit;

public static class SplashScene
{
	public static void Build()
	{
		EnsureManagers();
		GameObject root = NewUIRoot(null, "UI Root");
		AddCamera(root, "Camera", true).gameObject.AddComponent<UICamera>();

		MagmaIntroScreen intro = NewObject<MagmaIntroScreen>(root, "IntroScreen");
		intro.PackageName = PackageName;
		intro.background = AddTexture(intro.gameObject, "IntroBackground", 1280, 1280);
		intro.prefabButtonForList = IntroListButtonPrefab();

		GameObject view = At(NewObject(intro.gameObject, "IntroList"), 0, 100);
		view.AddComponent<UIPanel>();
		intro.uiScrollView = view.AddComponent<UIScrollView>();
		intro.uiScrollView.movement = UIScrollView.Movement.Horizontal;
		intro.wrapContent = NewObject<UIWrapContent>(view, "IntroListContent");
		intro.wrapContent.itemSize = 220;

		GameObject bar = At(NewObject(intro.gameObject, "LoadingBar"), 0, -250);
		intro.uiSlider = bar.AddComponent<UISlider>();
		AddSprite(bar, "LoadingBarBackground", null, "bar_background", 800, 30);
		intro.labelProgress = AddLabel(bar, "LoadingProgress", "0%", 120, 40);

		UISprite play = At(AddButton(intro.gameObject, "IntroPlay", 300, 90), 0, -320);
		AddTranslated(play.gameObject, "IntroPlayLabel", "res_play", 0, 0);
		play.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(intro, "loadNextScene"));
	}

	/// <summary>A promoted game's button in the intro list (MagmaIntroScreen.prefabButtonForList).</summary>
	static GameObject IntroListButtonPrefab()
	{
		GameObject button = NewPrefab("IntroListButton");
		MakeClickable(Sized(button.AddComponent<UIWidget>(), 200, 240));
		IntroScreenButton b = button.AddComponent<IntroScreenButton>();
		b.icon = AddTexture(button, "IntroIcon", 180, 180);
		b.label = At(AddLabel(button, "IntroName", "", 200, 40), 0, -110);
		return button;
	}
}
