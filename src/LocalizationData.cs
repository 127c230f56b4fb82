public class LocalizationData
{
	public string path;
	public string title;
	public string systemLang;
	public string flagName;
	public string cultureCode;

	/// <summary>
	/// Constructor argument order is path, title, flagName, systemLang, cultureCode, which differs
	/// from the field declaration order.
	/// </summary>
	public LocalizationData (string path, string title, string flagName, string systemLang, string cultureCode)
	{
		this.path = path;
		this.title = title;
		this.flagName = flagName;
		this.systemLang = systemLang;
		this.cultureCode = cultureCode;
	}
}
