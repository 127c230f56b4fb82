/// <summary>
/// Music and sound-effect switches. The game ships no audio, so there is nothing to play; the
/// switches keep their state.
/// </summary>
public static class SoundManager
{
	public static bool isMusicMuted { get; private set; }
	public static bool isSFXMuted { get; private set; }

	public static void MuteMusic(bool mute)
	{
		isMusicMuted = mute;
	}

	public static void MuteSFX(bool mute)
	{
		isSFXMuted = mute;
	}

	public static void PlaySFX(string name)
	{
	}
}
