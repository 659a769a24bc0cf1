/*
 * Sets the end-of-game centre text from a result code. A win lights the text and animates it,
 * while a draw or loss fades it in.
 */
using UnityEngine;

public class CenterTextEffect : MonoBehaviour
{
	const string LOSE = "result_lose";
	const string WIN_BEGINNER = "result_win_great";
	const string WIN_MEDIUM = "result_win";
	const string DRAW_CAPTURE = "result_draw";
	const string DRAW_RECAPTURE = "result_draw";
	const string DRAW_SUGGESTION = "result_draw";
	const string SUGGESTION_LIGHT_BEGINNER = "result_win_great_light";
	const string SUGGESTION_LIGHT_MEDIUM = "result_win_light";

	public UISprite centerTextSprite;

	public GameObject winLight;
	public UISprite lightSprite;

	/// <summary>
	/// Codes 0 and 1 are wins that differ only in their sprites and the light's height, 42 versus
	/// 25. Codes 2 to 4 share the draw sprite. Any other value, negatives included, shows the loss
	/// sprite.
	/// </summary>
	public void SetResult(int result)
	{
		switch (result)
		{
			case 0:
			SetSprite (WIN_BEGINNER);
			SetLightSprite (SUGGESTION_LIGHT_BEGINNER);
			winLight.SetActive(true);
			winLight.transform.localPosition = new Vector3(5, 42, 0);
			SetAnimation("result_great_win");
			break;
		case 1:
			SetSprite (WIN_MEDIUM);
			SetLightSprite (SUGGESTION_LIGHT_MEDIUM);
			winLight.SetActive(true);
			winLight.transform.localPosition = new Vector3(5, 25, 0);
			SetAnimation("result_great_win");
			break;
		case 2:
			SetSprite (DRAW_CAPTURE);
			SetSpriteFade();
			winLight.SetActive(false);
			break;
		case 3:
			SetSprite (DRAW_RECAPTURE);
			SetSpriteFade();
			winLight.SetActive(false);
			break;
		case 4:
			SetSprite (DRAW_SUGGESTION);
			SetSpriteFade();
			winLight.SetActive(false);
			break;
		default:
			SetSprite (LOSE);
			SetSpriteFade();
			winLight.SetActive(false);
			break;
		}
	}

	void SetSprite(string spriteName)
	{
		centerTextSprite.spriteName = spriteName;
		// Resizes the widget to the new sprite's native size.
		centerTextSprite.MakePixelPerfect();
	}

	void SetLightSprite(string spriteName)
	{
		lightSprite.spriteName = spriteName;
		lightSprite.MakePixelPerfect();
	}

	void SetSpriteFade()
	{
		// Adds a TweenAlpha that fades the text from 0 to 1 over 1 s.
		var tp = centerTextSprite.gameObject.AddComponent<TweenAlpha>();
		tp.from = 0f;
		tp.to = 1f;
		tp.duration = 1f;
	}

	void SetAnimation(string clipName)
	{
		// Makes the named clip the default and enables the Animation without calling Play.
		GetComponent<Animation>().clip = GetComponent<Animation>().GetClip(clipName);
		GetComponent<Animation>().enabled = true;
	}
}
