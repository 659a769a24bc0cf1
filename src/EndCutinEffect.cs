/*
 * Sequences the end-of-game reason and the result. The reason voice and display come first, and
 * the result music and ResultEffect start 1.5 s after the reason appears.
 */
using UnityEngine;
using ExtensionsDelayAction;
using System;

public class EndCutinEffect : MonoBehaviour
{
	public ResultEffect resultEffect;
	public ResultReasonEffect reasonEffect;

	const float resultEffectDelay = 1.5f;
	const float reasonVoiceDelay = 2f;

	float reasonShowTime = -1f;

	public void ShowReason(Chess.Game.Result result)
	{
		ChessBGM.PlayReasonVoice(GameBGM.SoundEffect(), result);
		reasonShowTime = Time.realtimeSinceStartup;
		reasonEffect.Show( result, () => {});
	}

	public void Show(Chess.Game.Result result, GameController.ResultType resultType, GameController.OpponentType opponentType, Action callback)
	{
		// reasonShowTime is never reset, so once ShowReason has run, every Show takes the other
		// branch.
		if(reasonShowTime < 0)
		{
			ChessBGM.PlayReasonVoice(GameBGM.SoundEffect(), result);
			reasonEffect.Show (result, () => {
				this.Delay( () => {
					ChessBGM.PlayResult(GameBGM.Instance, resultType);
					resultEffect.StartResult((int)resultType, (int)opponentType, callback);
				}, resultEffectDelay);
			});
		}
		else
		{
			// Waits what remains of 1.5 s of real time, and at least 0.01 s. For a reason shown 1
			// s ago that is 0.5 s.
			this.Delay( () => {
				ChessBGM.PlayResult(GameBGM.Instance, resultType);
				resultEffect.StartResult((int)resultType, (int)opponentType, callback);
			}, Mathf.Max(resultEffectDelay - (Time.realtimeSinceStartup - reasonShowTime), 0.01f));
		}
	}
}
