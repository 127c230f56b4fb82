/*
 * Stores four integer settings (music, sound, notifications, quality) in PlayerPrefs and pushes
 * them into the sound, notification and graphics quality systems. init seeds any missing key with
 * 1 and then applies, while save overwrites all four and then applies.
 */
using UnityEngine;

public class UserSettings {
	private const string Music = "music";
	private const string Sound = "sound";
	private const string Notif = "notif";
	private const string Quality = "quality";

	public UserSettings () {}

	public void init() {
		// Existing values are kept, so init only fills in defaults on first run.
		if (!PlayerPrefs.HasKey (Music)) {
			PlayerPrefs.SetInt(Music, 1);
		}
		if (!PlayerPrefs.HasKey (Sound)) {
			PlayerPrefs.SetInt (Sound, 1);
		}
		if (!PlayerPrefs.HasKey (Notif)) {
			PlayerPrefs.SetInt (Notif, 1);
		}
		if (!PlayerPrefs.HasKey (Quality)) {
			PlayerPrefs.SetInt (Quality, 1);
		}
		PlayerPrefs.Save ();

		apply ();
	}

	/// <summary>
	/// Arguments arrive as music, notif, sound, quality; each is written to its own key, so the
	/// order of writes does not matter.
	/// </summary>
	public void save(int music, int notif, int sound, int quality) {
		PlayerPrefs.SetInt (Music, music);
		PlayerPrefs.SetInt (Sound, sound);
		PlayerPrefs.SetInt (Notif, notif);
		PlayerPrefs.SetInt (Quality, quality);
		PlayerPrefs.Save ();

		apply ();
	}

	public int musicOn {
		get { return PlayerPrefs.GetInt (Music); }
	}
	public int soundOn {
		get { return PlayerPrefs.GetInt (Sound); }
	}
	public int notifOn {
		get { return PlayerPrefs.GetInt (Notif); }
	}
	public int quality {
		get { return PlayerPrefs.GetInt (Quality); }
	}

	private void apply() {
		// Only exactly 1 counts as on; 0 or any other number mutes.
		if (PlayerPrefs.GetInt (Music) == 1) {
			SoundManager.MuteMusic (false);
		} else {
			SoundManager.MuteMusic (true);
		}

		if (PlayerPrefs.GetInt (Sound) == 1) {
			SoundManager.MuteSFX (false);
		} else {
			SoundManager.MuteSFX (true);
		}

		if (PlayerPrefs.GetInt (Notif) == 1) {
			OneSignal.SetSubscription (true);
			UTNotifications.Manager.Instance.SetNotificationsEnabled (true);
		} else {
			OneSignal.SetSubscription (false);
			UTNotifications.Manager.Instance.SetNotificationsEnabled (false);
		}

		// The stored number is used as the quality level index, so the default 1 selects the
		// second level in the project's list.
		QualitySettings.SetQualityLevel (quality);
	}
}
