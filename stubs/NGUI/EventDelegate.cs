// Stand-in for NGUI's EventDelegate: a C# callback, or a target MonoBehaviour's method called by name with its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public object value;
		public Parameter() {}
		public Parameter(object val) { value = val; }
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;
	MethodInfo mMethod;

	public EventDelegate() {}
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool isEnabled { get { return mCallback != null || (mTarget != null && mTarget.enabled); } }

	// Sized to the target method's parameter count, as NGUI does on first use.
	public Parameter[] parameters { get { Cache(); return mParameters; } }

	void Cache()
	{
		if (mMethod != null || mTarget == null) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			mMethod = Array.Find(t.GetMethods(flags), m => m.Name == mMethodName);
		if (mMethod == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return; }
		int n = mMethod.GetParameters().Length;
		if (mParameters == null || mParameters.Length != n) {
			mParameters = new Parameter[n];
			for (int i = 0; i < n; i++) mParameters[i] = new Parameter();
		}
	}

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		Cache();
		if (mMethod == null) return false;
		object[] args = mParameters.Length == 0 ? null : Array.ConvertAll(mParameters, p => p.value);
		mMethod.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	// Runs each delegate of the list; one may change the list while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// Unlike NGUI's EventDelegate.Execute, an exception from one delegate is not caught and
		// logged here, so it stops every delegate after it, and there are no one-shot delegates to
		// remove from the list.
		foreach (var del in list.ToArray())
			if (del != null) del.Execute();
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		var found = list.Find(d => d != null && d.mCallback != null && d.mCallback == callback);
		if (found != null) return found;
		var del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}
