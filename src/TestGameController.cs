/*
 * Test controller that gives both clocks 600 seconds, opens the board at once and answers a draw
 * click only by showing the draw-offered bar.
 */
using UnityEngine;

public class TestGameController : GameController
{
	protected override void DidSetUIController()
	{
		this.TimerSet(600f, true);
		this.TimerSet(600f, false);
		this.UIs.DismissRatings();
		this.UIs.ShowGameBoard();
		this.InitializeGameBoard();
	}

	public override void ClickDraw()
	{
		this.UIs.ShowBottomObject(this.UIs.BottomDrawOffered);
	}

	protected override void DidEnd()
	{
		// Uses whiteResult when white won and its inverse otherwise, so a loss for white is shown
		// from black's side.
		this.ShowResult(
			this.game.whiteResult.IsWin() ? this.game.whiteResult : this.game.whiteResult.Inverse(),
			GameController.ResultType.WinGreat);
	}
}
