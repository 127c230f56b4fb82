/*
 * Keeps the list of enabled social platforms, filled by the constructor with Facebook, Mail and
 * GooglePlay, and on init creates a connector for each enabled network, handing itself over so
 * connectors can check availability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SocialManager
{
	//CLASS PROPERTIES
	public FacebookConnector facebookConnector;
	public PlayGamesConnector playGamesConnector;

	public List<SocialPlatforms> availablePlatforms;


	//PUBLIC METHODS

	public SocialManager ()
	{
		availablePlatforms = new List<SocialPlatforms> ();
		availablePlatforms.Add (SocialPlatforms.Facebook);
		availablePlatforms.Add (SocialPlatforms.Mail);
		availablePlatforms.Add (SocialPlatforms.GooglePlay);
	}

	public void init() {
		if (isPlatformAvailable (SocialPlatforms.Facebook)) {
			facebookConnector = new FacebookConnector ();
			facebookConnector.init (this);
		}

		// GameCenter is not in the constructor's list, so with that list GooglePlay alone enables
		// the Play Games connector.
		if (isPlatformAvailable (SocialPlatforms.GooglePlay) || isPlatformAvailable (SocialPlatforms.GameCenter)) {
			playGamesConnector = new PlayGamesConnector ();
			playGamesConnector.init (this);
		}
	}


	//HELPERS
	public bool isPlatformAvailable(SocialPlatforms platform) {
		// Duplicates in the list do no harm, since only presence is checked.
		if (availablePlatforms.IndexOf (platform) > -1) {
			return true;
		}
		return false;
	}
}
