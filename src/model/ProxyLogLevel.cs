namespace model
{
	/// <summary>
	/// How much a proxy logs on update: its name only, or the name and the JSON it got.
	/// </summary>
	public enum ProxyLogLevel
	{
		Basic,
		Detailed
	}
}
