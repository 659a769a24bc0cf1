/*
 * Shows an engine evaluation as a two-sided bar with signed labels for white and black.
 * SetCentipawn either applies a value at once or sets a target, which Update then eases toward
 * over duration seconds, redrawing the bar and text each frame. The bar clamps values to
 * ±maxCentipawn, but the labels do not.
 */
using UnityEngine;
using VelteVia;

public class ScoreBar : MonoBehaviour
{
	[SerializeField]UILabel WhiteLabel;
	[SerializeField]UILabel BlackLabel;
	[SerializeField]UISprite WhiteBarSprite;
	[SerializeField]UISprite BlackBarSprite;
	[SerializeField]UISprite CenterSprite;
	[SerializeField]GameObject RootObject;

	/// <summary>
	/// Distance the centre marker travels, from 0 at -300 centipawns to its full width at +300.
	/// </summary>
	private float barMaxWidth = 641;

	private int maxCentipawn = 300;

	private int currentCentipawn = 0;
	private int destinationCentipawn = 0;
	private bool show = false;
	private float startTime;
	private float duration = 0.5f;

	void Awake() {
		SetCentipawn(0, false);
	}

	void Update() {
		if(destinationCentipawn == currentCentipawn) {
			return;
		}
		float diff = (Time.time - startTime) / duration;

		// currentCentipawn is reassigned every frame, so the curve restarts from the latest value.
		// Once diff reaches 1, SmoothStep returns the target and Update stops.
		int c = (int)Mathf.SmoothStep(currentCentipawn, destinationCentipawn, diff);
		_SetCentipawnWidth(c);
		// Within 3 centipawns of the target, the label shows the target itself, so truncation
		// leftovers are hidden.
		_SetCentipawnText(Mathf.Abs(currentCentipawn - destinationCentipawn) < 3 ? destinationCentipawn : c);
		currentCentipawn = c;
	}

	public void Show(bool show) {
		this.show = show;
		TweenAlpha.Begin(RootObject, 0.3f, show ? 1 : 0);
	}

	public bool IsShow() {
		return show;
	}

	public void SetReadyState() {
		WhiteLabel.text = string.Empty;
		BlackLabel.text = string.Empty;
		// A width value of 0 puts the bar at half fill, 0.5.
		_SetCentipawnWidth(0);
	}

	public void SetCentipawn(int centipawn, bool animated = true)
	{
		WhiteBarSprite.gameObject.SetActive(true);
		BlackBarSprite.gameObject.SetActive(true);
		CenterSprite.gameObject.SetActive(true);

		if (animated) {
			startTime = Time.time;
			destinationCentipawn = centipawn;
		} else {
			destinationCentipawn = currentCentipawn = centipawn;
			_SetCentipawnWidth(centipawn);
			_SetCentipawnText(centipawn);
		}
	}

	private void _SetCentipawnText(int centipawn)
	{
		float score = DisplayScore(centipawn);
		// Zero counts as white-positive, so the labels read +0.00 and -0.00.
		string symbol_white = centipawn >= 0 ? "+" : "-";
		string symbol_black = centipawn >= 0 ? "-" : "+";
		WhiteLabel.text = string.Format("{1}{0:f2}", score, symbol_white);
		BlackLabel.text = string.Format("{1}{0:f2}", score, symbol_black);
	}

	private void _SetCentipawnWidth(int centipawn)
	{
		int c = Mathf.Min(Mathf.Max(centipawn, -maxCentipawn), maxCentipawn);
		// Maps -300..300 onto 0..1: 150 gives (150+300)/600 = 0.75, which puts the centre marker
		// at x = 641 × 0.75 = 480.75.
		float width = 1.0f * (c + maxCentipawn) / (maxCentipawn * 2);
		WhiteBarSprite.fillAmount = width;
		Vector3 v = CenterSprite.gameObject.transform.localPosition;
		v.x = barMaxWidth * width;
		CenterSprite.gameObject.transform.localPosition = v;
	}

	public static float DisplayScore(int centipawn) {
		// The sign is dropped, so -125 becomes 1.25, and the labels supply the sign.
		return Mathf.Abs((float)centipawn / 100);
	}
}
