/*
 * Static wrapper that shows a native toast through AndroidNative. The one-argument form passes 0,
 * the value of LENGTH_SHORT.
 */
using UnityEngine;

public class AndroidToast  {
	
	public const int LENGTH_SHORT = 0;
	public const int LENGTH_LONG = 1;
	
	public static void ShowToastNotification (string text) {
		ShowToastNotification (text, LENGTH_SHORT);
	}
	
	public static void ShowToastNotification (string text, int duration) {
		AndroidNative.ShowToastNotification (text, duration);
	}
}
