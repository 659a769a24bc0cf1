using System;
using UnityEngine;

public class UIButtonAction : MonoBehaviour
{
	public Action action;
	private void Start()
	{
		UIButton uIButton = base.gameObject.GetComponent<UIButton>();
		if (uIButton == null)
		{
			uIButton = base.gameObject.AddComponent<UIButton>();
		}
		uIButton.onClick.Add(new EventDelegate(this, "OnClickButtonAction"));
	}
	private void OnClickButtonAction()
	{
		this.action();
	}
}
