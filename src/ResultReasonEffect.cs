// Shows why the game ended (checkmate, resignation, time-out, the rule of a draw), then calls back so the result screen follows.
using System;
using UnityEngine;
using ExtensionsDelayAction;

public class ResultReasonEffect : MonoBehaviour
{
	public UILabel reasonLabel;
	public float showTime = 1f;

	public void Show( Chess.Game.Result result, Action onShown )
	{
		reasonLabel.text = result.IsDraw() ? result.drawType.ToString() : result.winLoseType.ToString();
		Show();
		this.Delay( onShown, showTime );
	}

	// Shows the last reason again (a watcher paging back to the end).
	public void Show()
	{
		gameObject.SetActive( true );
	}

	public void Dismiss()
	{
		gameObject.SetActive( false );
	}
}
