/*
 * Keeps this GameObject alive across scene loads.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}

}
