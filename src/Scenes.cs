/// <summary>
/// Scene names: the 2D screens, the ground (facilities) and the flick-shot field.
/// </summary>
public static class Scenes
{
	public const string Main = "Main";
	public const string Ground = "Ground";
	public const string Field = "Field";
}
