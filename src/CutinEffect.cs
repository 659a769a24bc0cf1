/*
 * Plays the matchmaking cut-in. StartCutin shows the panel, which Start made fully transparent,
 * plays its default animation and styles it by opponent strength. It calls
 * visibleBackgroundCallback 0.7 s later. Strengths 0, 1 and 2 each pick a background texture, a
 * particle colour and a VS sprite.
 */
using UnityEngine;
using System;

public class CutinEffect : MonoBehaviour
{
	public GameObject cutInPanel;
	public Action visibleBackgroundCallback;
	public Action endCallback;
	public ParticleSystem cutinParticle;
	public UISprite frontSprite;
	public UISprite backSprite;

	public UITexture bgTexture;
	public Texture2D[] bgTextures;

	public UISprite vs;

	void Start()
	{
		cutInPanel.GetComponent<UIPanel>().alpha = 0f;
	}

	public void SetFrontWhite(bool front)
	{
		// true gives the player the white sprite and the opponent the black one.
		frontSprite.spriteName = (front)?"matching_white_my":"matching_black_my";
		backSprite.spriteName = (front)?"matching_black":"matching_white";
	}

	/// <summary>
	/// oppStrength indexes bgTextures directly, so a value outside the array throws. A higher value
	/// that fits the array keeps the previous particle colour and VS sprite.
	/// </summary>
	public void StartCutin(int oppStrength)
	{
		cutInPanel.SetActive( true );
		GetComponent<Animation>().Play();
		// VisibleBoard is called by its string name.
		Invoke( "VisibleBoard", 0.7f );

		SetBG ( oppStrength );
		SetEffect ( oppStrength );
		SetVS ( oppStrength );
	}

	void SetBG(int oppStrength)
	{
		bgTexture.mainTexture = bgTextures [oppStrength];
	}

	void SetEffect(int oppStrength)
	{
		switch (oppStrength)
		{
		case 0:
			// 初級
			cutinParticle.startColor = new Color32 (0xff, 0x80, 0x80, 0xff);
			break;
		case 1:
			// 中級
			cutinParticle.startColor = new Color32 (0x80, 0xff, 0x80, 0xff);
			break;
		case 2:
			// グランドマスター
			cutinParticle.startColor = new Color32 (0x80, 0x80, 0xff, 0xff);
			break;
		}
	}

	void SetVS(int oppStrength)
	{
		switch (oppStrength)
		{
		case 0:
			// 初級
			vs.spriteName = "matching_vs_red";
			break;
		case 1:
			// 中級
			vs.spriteName = "matching_vs_green";
			break;
		case 2:
			// グランドマスター
			vs.spriteName = "matching_vs_blue";
			break;
		}
	}

	void EndAnimation()
	{
		// A null callback is skipped, so either action may be left unset.
		if(endCallback == null)
		{
			return;
		}
		endCallback();
	}

	void VisibleBoard()
	{
		if(visibleBackgroundCallback == null)
		{
			return;
		}
		visibleBackgroundCallback();
	}
}
