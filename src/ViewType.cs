/// <summary>
/// The screens ViewManager can change to; Any matches every screen.
/// </summary>
public enum ViewType
{
	Any,
	Loading,
	Overview,
	Squad,
	Match,
	Fixture,
	Standing,
	Cup,
	Club,
	Staff,
	Finance,
	Transfer,
	Training,
	Ground,
	FlickShot
}
