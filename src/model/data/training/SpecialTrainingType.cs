namespace model.data.training
{
	/// <summary>
	/// SpecialTraining.special_type values (0 corner, 1 free kick, 2 penalty, 3 pass, as on the
	/// flick-shot training page).
	/// </summary>
	public enum SpecialTrainingType
	{
		Corner = 0,
		Freekick = 1,
		Penalty = 2,
		Pass = 3
	}
}
