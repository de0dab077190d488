/*
 * Keeps a string-keyed table of combined delegates, so objects can subscribe to and publish events
 * without holding references to each other. AddListener overloads merge handlers into one
 * multicast delegate per event name. Broadcast overloads look that delegate up and invoke it only
 * if it matches the requested Callback shape.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public enum OptionButtons {
	None, EnterPassword, PickAnotherHouse, RestartMission, 
	MusicIs, SoundsAre, RadarIs, MusicTest, SoundTest
}

public enum Mentats {
	Cyrill, Ordos, Harkonnen
}

/// <summary>
/// Named events with up to three typed arguments. A broadcast that nobody listens to does nothing;
/// all listeners are dropped when a scene loads, since nothing ever removes one.
/// </summary>
public static class Messenger {
	/// <summary>
	/// Each event name maps to one multicast delegate that holds every handler added under that
	/// name.
	/// </summary>
	private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	static Messenger() {
		// The static constructor runs once, on first use, so this subscription is made only once.
		// Objects in a newly loaded scene must subscribe again.
		SceneManager.sceneLoaded += (scene, mode) => eventTable.Clear();
	}

	private static void Add(string eventType, Delegate handler) {
		Delegate d;
		// TryGetValue leaves d null for a new name, and Delegate.Combine(null, handler) returns
		// handler itself, so the first listener is stored directly.
		eventTable.TryGetValue(eventType, out d);
		// Adding the same handler twice stores it twice, so it runs twice per broadcast. Adding a
		// different Callback shape under an existing name makes Delegate.Combine throw
		// ArgumentException.
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	private static T Get<T>(string eventType) where T : class {
		Delegate d;
		// The as cast yields null when the stored delegate has another shape. For example,
		// Broadcast<int> sent to Callback<string> listeners quietly does nothing.
		return eventTable.TryGetValue(eventType, out d) ? d as T : null;
	}

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

	public static void Broadcast(string eventType) {
		Callback callback = Get<Callback>(eventType);
		// Handlers run in the order they were added.
		if (callback != null) callback();
	}

	public static void Broadcast<T>(string eventType, T arg1) {
		Callback<T> callback = Get<Callback<T>>(eventType);
		if (callback != null) callback(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2) {
		Callback<T, U> callback = Get<Callback<T, U>>(eventType);
		if (callback != null) callback(arg1, arg2);
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) {
		Callback<T, U, V> callback = Get<Callback<T, U, V>>(eventType);
		if (callback != null) callback(arg1, arg2, arg3);
	}
}
