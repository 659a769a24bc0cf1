/*
 * On start, iTween scales the object to 0.6 while tilting it 30 degrees around z. After two
 * seconds, the done sound plays.
 */
using System;
using UnityEngine;
using Gif2Textures;

/// <summary>
/// Done tween.
/// 完了アイコンが飛び出すトゥイーン
/// </summary>
public class DoneTween : MonoBehaviour {

	// Use this for initialization
	void Start () {
		RunAction (() => {
		});
	}

	void RunAction ( System.Action successAction ) {

		//並列で動くオブゲのトゥイーン
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.6, "y", 0.6,  "time",1.5f, "delay",0.1f,  "easetype", iTween.EaseType.easeInOutBack));
		iTween.RotateTo (gameObject, iTween.Hash ("z", 30, "time", 1.5f, "delay", 0.5f));

		//完了時の音を再生
		ExtensionsDelayAction.DelayAction.Delay (this, () => {
			PlayDoneBGM();
		}, 2.0f);
	}

	void PlayDoneBGM ( ) { GameBGM.SoundEffect().PlayDone (); }
	
	// Update is called once per frame
	void Update () {}
}
