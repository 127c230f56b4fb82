/// <summary>
/// The sign-in platforms SocialManager can offer.
/// </summary>
public enum SocialPlatforms
{
	Facebook,
	GameCenter,
	GooglePlay,
	Mail
}
