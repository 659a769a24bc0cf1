/*
 * Runs action on clicks of this object's UIButton, adding one when missing; action must be set
 * before clicking.
 */
using System;
using UnityEngine;

public class UIButtonAction : MonoBehaviour
{
	public Action action;
	private void Start()
	{
		UIButton button = base.gameObject.GetComponent<UIButton>();
		if (button == null)
		{
			button = base.gameObject.AddComponent<UIButton>();
		}
		button.onClick.Add(new EventDelegate(this, "OnClickButtonAction"));
	}
	private void OnClickButtonAction()
	{
		this.action();
	}
}
