/*
 * A modal dialog with a title, a message and buttons: an object on screen (kept across scenes) until
 * a button is pressed; the pressed button's index goes to the callback. shown lists the open ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Alert
{
	static readonly List<Alert> open = new List<Alert>();

	public static List<Alert> shown { get { open.RemoveAll(a => a.dialog == null); return open; } }

	public string title;
	public string message;
	public string[] buttons;
	public string tag;
	Action<int> onButton;
	GameObject dialog;

	public void Show(string title, string message, string[] buttons, Action<int> onButton = null, string tag = null)
	{
		this.title = title;
		this.message = message;
		this.buttons = buttons;
		this.onButton = onButton;
		this.tag = tag;
		dialog = new GameObject("Alert " + title);
		UnityEngine.Object.DontDestroyOnLoad(dialog);
		open.Add(this);
		Debug.Log("Alert: " + title + " / " + message + " [" + string.Join(" | ", buttons) + "]");
	}

	public void Press(int index)
	{
		if (!open.Remove(this)) return;
		UnityEngine.Object.Destroy(dialog);
		if (onButton != null) onButton(index);
	}
}
