/// <summary>
/// Tags for DebugUtil.LogJS.
/// </summary>
public static class DebugTags
{
	public const string CHECK_POINT = "checkPoint";
	public const string SERVER = "server";
	public const string WARNING = "warning";
}
