/*
 * Presents the match result. StartResult sets the centre text and background, plays the default
 * animation and applies the five button flags at once. It shows the button group after 3 s and
 * calls callback after 3.5 s.
 */
using UnityEngine;
using ExtensionsDelayAction;
using System;

public class ResultEffect : MonoBehaviour
{
	public CenterTextEffect centerTextEffect;

	[SerializeField]
	GameObject ResultButtons;
	
	[SerializeField]
	GameObject TwitterButton;
	[SerializeField]
	GameObject FacebookButton;
	[SerializeField]
	GameObject MailButton;
	[SerializeField]
	GameObject PlayNowButton;
	[SerializeField]
	GameObject RematchButton;

	/// <summary>
	/// These flags are read only when StartResult runs, so a change must come before that call.
	/// </summary>
	public bool isTwitterButtonOn = false;
	public bool isFacebookButtonOn = false;
	public bool isMailButtonOn = false;
	public bool isPlayNowButtonOn = false;
	public bool isRematchButtonOn = false;

	public UISprite frontSprite;
	public UISprite backSprite;

	[SerializeField]
	UITexture bgTexture;
	[SerializeField]
	Texture2D[] bgTextures;

	public void StartResult(int result, int oppStrength, Action callback)
	{
		centerTextEffect.SetResult(result);
		// A value outside bgTextures throws here, after the centre text is already set.
		SetBG( oppStrength );
		StartAnimation();
		this.Delay( () => {
			ResultButtons.gameObject.SetActive (true);
		}, 3f);
		this.Delay( callback, 3.5f);

		TwitterButton.SetActive (isTwitterButtonOn);
		FacebookButton.SetActive (isFacebookButtonOn);
		MailButton.SetActive (isMailButtonOn);
		PlayNowButton.SetActive (isPlayNowButtonOn);
		RematchButton.SetActive (isRematchButtonOn);
	}

	void SetBG(int oppStrength)
	{
		bgTexture.mainTexture = bgTextures [oppStrength];
	}

	public void SetFrontWhite(bool front)
	{
		// true gives the player the white sprite and the opponent the black one, the same mapping
		// as CutinEffect.
		frontSprite.spriteName = (front)?"matching_white_my":"matching_black_my";
		backSprite.spriteName = (front)?"matching_black":"matching_white";
	}

	void StartAnimation()
	{
		GetComponent<Animation>().Play();
	}
}
