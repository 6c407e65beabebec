namespace GlobalEnums
{
	/// <summary>
	/// The scenes by build index; their names are what Application.LoadLevel and loadedLevelName use.
	/// </summary>
	public enum enumScene
	{
		SplashScreen,
		Loading,
		Home,
		Game,
		Tutorial
	}
}
