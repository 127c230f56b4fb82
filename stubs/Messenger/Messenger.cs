// Stand-in for the CSharpMessenger ("Advanced C# Messenger") library: named events with one typed argument.
// Written from the game's callers (AddListener / RemoveListener / Broadcast with <JSONClass> and <bool>).
// Listeners are static, so they survive scene loads (the game's MessengerHelper keeps no cleanup); removing a
// listener that is not there does nothing; a broadcast without listeners does nothing; a broadcast runs over
// a snapshot, so listeners added or removed meanwhile do not disturb it; a listener that throws is logged with
// Debug.LogException and the others still run.
using System;
using System.Collections.Generic;

public delegate void Callback<T>(T arg);

public static class Messenger
{
	//CLASS PROPERTIES
	private static readonly Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();


	//PUBLIC METHODS

	/// <summary>Adds the listener; adding the same one twice makes it run twice.</summary>
	public static void AddListener<T>(string eventType, Callback<T> handler)
	{
		List<Delegate> list;
		if (!_listeners.TryGetValue(eventType, out list))
		{
			list = new List<Delegate>();
			_listeners[eventType] = list;
		}
		list.Add(handler);
	}

	/// <summary>Removes one registration of the listener, if there is one.</summary>
	public static void RemoveListener<T>(string eventType, Callback<T> handler)
	{
		List<Delegate> list;
		if (!_listeners.TryGetValue(eventType, out list))
			return;
		int index = list.IndexOf(handler);
		if (index >= 0)
			list.RemoveAt(index);
		if (list.Count == 0)
			_listeners.Remove(eventType);
	}

	/// <summary>Calls every listener of eventType registered with argument type T, in the order added.</summary>
	public static void Broadcast<T>(string eventType, T arg)
	{
		List<Delegate> list;
		if (!_listeners.TryGetValue(eventType, out list))
			return;
		foreach (Delegate listener in list.ToArray())
		{
			Callback<T> callback = listener as Callback<T>;
			if (callback == null)
			{
				UnityEngine.Debug.LogWarning("Messenger: a listener of \"" + eventType + "\" takes " + listener.GetType().Name + ", not Callback<" + typeof(T).Name + ">");
				continue;
			}
			try
			{
				callback(arg);
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogException(ex);
			}
		}
	}
}
