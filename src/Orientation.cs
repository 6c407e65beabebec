/// <summary>The screen's orientation as FacebookManager reports it.</summary>
public enum Orientation
{
	Portrait,
	Landscape
}
