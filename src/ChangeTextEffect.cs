/*
 * Shows each string in text on a UILabel in turn, changing every span seconds and wrapping back to
 * the first. ChangeText reschedules itself by name.
 */
using UnityEngine;

public class ChangeTextEffect : MonoBehaviour
{
	public string[] text;
	private UILabel label;
	private int counter;
	public float span = 1f;

	public void Start ()
	{
		counter = 0;
		label = GetComponent<UILabel>();
		ChangeText();
	}

	void ChangeText()
	{
		// An empty array makes this modulo throw.
		var index = counter % text.Length;
		label.text = text[index];
		counter++;
		Invoke ("ChangeText", span);
	}
}
