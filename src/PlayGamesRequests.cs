/*
 * Holds the message name under which Google login results are broadcast.
 */
using UnityEngine;

public class PlayGamesRequests {
	public static string Authenticate = "authenticate";
}
