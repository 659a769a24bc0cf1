/*
 * Cycles one, two and three trailing dots on a UILabel every span seconds.
 */
using UnityEngine;

public class PointTextEffect : MonoBehaviour
{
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
		// Strips every period, including any in the base text, so dots never pile up: "Wait"
		// becomes "Wait.", "Wait..", "Wait...".
		var text = label.text.Replace(".", string.Empty);
		var index = counter % 3;
		label.text = text + new string('.', index + 1);
		counter++;
		Invoke ("ChangeText", span);
	}
}
