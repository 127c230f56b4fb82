using System.Collections.Generic;

/// <summary>
/// Music and sound-effect switches. The game ships no audio, so playing a sound effect records its
/// name in playedSFX (when effects are not muted) instead of playing it.
/// </summary>
public static class SoundManager
{
	public static bool isMusicMuted { get; private set; }
	public static bool isSFXMuted { get; private set; }
	public static readonly List<string> playedSFX = new List<string>();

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
		if (isSFXMuted) {
			return;
		}
		playedSFX.Add(name);
	}
}
