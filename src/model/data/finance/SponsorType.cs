namespace model.data.finance
{
	/// <summary>
	/// Sponsorship.type values, stored as ints.
	/// </summary>
	public enum SponsorType
	{
		TV = 0,
		Jersey = 1
	}
}
