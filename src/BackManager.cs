/*
 * The back key: a screen calls BackInUpdate from its Update; only the first call in the frame of a
 * press runs its action, so one press goes back once.
 */
using System;
using UnityEngine;

public class BackManager
{
	public static readonly BackManager sharedInstance = new BackManager();

	int handledFrame = -1, seenFrame;

	public void BackInUpdate(Action onBack, Func<bool> canBack = null)
	{
		if (Time.frameCount < seenFrame) handledFrame = -1;
		seenFrame = Time.frameCount;
		if (!Input.GetKeyDown(KeyCode.Escape) || handledFrame == Time.frameCount) return;
		if (canBack != null && !canBack()) return;
		handledFrame = Time.frameCount;
		onBack();
	}
}
