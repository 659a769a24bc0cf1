/*
 * A tab bar: a tapped tab button is highlighted and onChange runs with (index, false);
 * HighlightTab only shows a tab as selected.
 */
using UnityEngine;

public class SpriteTab : MonoBehaviour
{
	[SerializeField]
	private UIButton[] tabs = new UIButton[0];
	[SerializeField]
	private GameObject[] highlights = new GameObject[0];
	public EventDelegate onChange;
	private int index;

	private void Start()
	{
		for (int i = 0; i < tabs.Length; i++) {
			int n = i;
			EventDelegate.Add(tabs[i].onClick, () => Select(n));
		}
	}

	private void Select(int i)
	{
		HighlightTab(i);
		onChange.parameters[0] = new EventDelegate.Parameter(i);
		onChange.parameters[1] = new EventDelegate.Parameter(false);
		onChange.Execute();
	}

	public void DehighlightTab()
	{
		foreach (GameObject h in highlights) h.SetActive(false);
	}

	public void HighlightTab(int i)
	{
		index = i;
		for (int k = 0; k < highlights.Length; k++) highlights[k].SetActive(k == i);
	}

	public int GetIndex()
	{
		return index;
	}
}
