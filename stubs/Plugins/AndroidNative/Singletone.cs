// Stand-in for the Android Native plug-in's EventDispatcher, CEvent and Singletone<T>: named events with listeners, one kept object per type.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent {
	public object data;
}

public class EventDispatcher : MonoBehaviour {
	readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	void Add(string eventName, Delegate handler) {
		List<Delegate> list;
		if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<Delegate>();
		list.Add(handler);
	}

	void Remove(string eventName, Delegate handler) {
		List<Delegate> list;
		if (listeners.TryGetValue(eventName, out list)) list.Remove(handler);
	}

	public void addEventListener(string eventName, Action handler) { Add(eventName, handler); }
	public void addEventListener(string eventName, Action<CEvent> handler) { Add(eventName, handler); }
	public void removeEventListener(string eventName, Action handler) { Remove(eventName, handler); }
	public void removeEventListener(string eventName, Action<CEvent> handler) { Remove(eventName, handler); }

	public void dispatch(string eventName, object data = null) {
		List<Delegate> list;
		if (!listeners.TryGetValue(eventName, out list)) return;
		foreach (var handler in list.ToArray()) {
			if (handler is Action) ((Action)handler)();
			else ((Action<CEvent>)handler)(new CEvent { data = data });
		}
	}
}

public class Singletone<T> : EventDispatcher where T : MonoBehaviour {
	static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public static bool IsDestroyed { get { return _instance == null; } }
}
