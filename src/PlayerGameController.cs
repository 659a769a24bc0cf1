/*
 * Drives the human player's side of a chess game on top of GameController, gating board input, the
 * draw and resign buttons and result display on whether it is the user's turn, using isUserWhite
 * against game.whiteTurn. It also runs Caissa mode: while the caissa flag is set the user cannot
 * move, and subclasses call CaissaMove to play suggested moves and CaissaEnd to leave the mode.
 * _caissaCount drives the on-screen remaining counter and drops by one at the start of each
 * opponent turn.
 */
using System;
using UnityEngine;
using ExtensionsDelayAction;
using Chess;

public class PlayerGameController : GameController
{
    protected bool isUserTurn
    {
        get { return isUserWhite == game.whiteTurn; }
    }

    protected bool isOpponentTurn
    {
        get { return !isUserTurn; }
    }
	
	private int _caissaCount = 0;
	public bool isUserWhite = true;

    public override void ShowPieceMoveEffect (Chess.Game.State state)
    {
        base.ShowPieceMoveEffect(state);
    }

    /// <summary>
    /// The user may only drag pieces on their own turn and while Caissa is not active.
    /// </summary>
    public override bool CanBoardMove(Coordinate from)
    {
        return base.CanBoardMove (from) && isUserTurn && !caissa;
    }

    public override bool CanBoardMove(Coordinate from, Coordinate to)
    {
        return base.CanBoardMove (from, to) && isUserTurn && !caissa;
    }
	
	protected override void WillStartGame() 
	{
		base.WillStartGame ();
		if (UIs.CaissaRemainObject != null) {
			UIs.CaissaRemainObject.gameObject.SetActive(true);
			// Starts the counter fully transparent, so it stays invisible until SetCaissaCount
			// fades it in.
			TweenAlpha.Begin(UIs.CaissaRemainObject.gameObject, 0f, 0f);
		}

        ChessBGM.PlayStartVoice (GameBGM.SoundEffect (), isUserWhite);
	}

	/// <summary>
	/// Updates the remaining-Caissa counter. A count below 10 uses one sprite, e.g. 7 gives
	/// "caissa_num_7"; otherwise it is split into two digits, e.g. 12 gives "caissa_num_1" and
	/// "caissa_num_2". A count of 0 fades the counter out and deactivates it after 0.2s; any higher
	/// count fades it in after a 1s delay.
	/// </summary>
	protected void SetCaissaCount(int count)
    {
		UIs.CaissaRemainObject.gameObject.SetActive(true);
		this._caissaCount = count;
		bool visibleRemain = _caissaCount > 0;
		if(_caissaCount < 10)
		{
			UIs.CaissaRemainSprite.gameObject.SetActive(true);
			UIs.CaissaNum2.gameObject.SetActive(false);
			
			NGUIExtension.CountEffect (UIs.CaissaRemainSprite.gameObject, 0.3f, 0.5f, 20f);
            UIs.CaissaRemainSprite.spriteName = "caissa_num_" + _caissaCount;
			UIs.CaissaRemainSprite.color = new Color(UIs.CaissaRemainSprite.color.r,UIs.CaissaRemainSprite.color.g,UIs.CaissaRemainSprite.color.b,0.8f);
			
			TweenAlpha.Begin(UIs.CaissaRemainSprite.gameObject,0.2f,1f);
		}
		else
		{
			UIs.CaissaRemainSprite.gameObject.SetActive(false);
			UIs.CaissaNum2.gameObject.SetActive(true);
			
			UISprite LeftNum = UIs.CaissaNum2.transform.FindChild("FirstDigit").GetComponent<UISprite>();
			UISprite RightNum = UIs.CaissaNum2.transform.FindChild("SecondDigit").GetComponent<UISprite>();
			
			NGUIExtension.CountEffect (LeftNum.gameObject, 0.3f, 0.5f, 20f);
			NGUIExtension.CountEffect (RightNum.gameObject, 0.3f, 0.5f, 20f);
			
			LeftNum.spriteName = "caissa_num_" + _caissaCount / 10;
			RightNum.spriteName = "caissa_num_" + _caissaCount % 10;
			LeftNum.color = new Color(LeftNum.color.r,LeftNum.color.g,LeftNum.color.b,0.8f);
			RightNum.color = new Color(RightNum.color.r,RightNum.color.g,RightNum.color.b,0.8f);
			
			TweenAlpha.Begin (LeftNum.gameObject, 0.2f, 1f);
			TweenAlpha.Begin (RightNum.gameObject, 0.2f, 1f);
		}
		
		float duration = 0.5f;
		if(visibleRemain)
		{
			ExtensionsDelayAction.DelayAction.Delay(this, ()=>{ TweenAlpha.Begin(UIs.CaissaRemainObject.gameObject,duration,1f); },1f);
		}
		else
		{
			TweenAlpha.Begin(UIs.CaissaRemainObject.gameObject,0.1f,0f);
			ExtensionsDelayAction.DelayAction.Delay(this, () => { UIs.CaissaRemainObject.gameObject.SetActive(false); },0.2f);
		}
		
		// Turns the background 90 degrees further from its current angle and pops its scale from
		// 0.75 back to 1, giving each update a visible tick.
		float rotate = UIs.CaissaRemainBG.transform.localRotation.eulerAngles.z - 90f;
		Quaternion rotation = Quaternion.AngleAxis(rotate, Vector3.forward);
		NGUIExtension.TweenRotationDirection(UIs.CaissaRemainBG, duration, rotation);
		
		UIs.CaissaRemainBG.transform.localScale = Vector3.one * 0.75f;
		TweenScale.Begin(UIs.CaissaRemainBG,duration,Vector3.one);
	}
	
	#region Game
	protected override void WillStartTurn ()
	{
		base.WillStartTurn ();

		// Board input stays locked for every turn that starts while Caissa is running.
		if (caissa) {
			canInteractionBoard = false;
	    }
        // Draw can only be offered on the user's own turn, while resign is always enabled; during
        // Caissa both are hidden on the user's turn.
        UIs.EnableButton (UIs.DrawButton, isUserTurn);
        UIs.EnableButton (UIs.ResignButton, true);
        if (isUserTurn) {
            UIs.HiddenButton (UIs.DrawButton, caissa);
            UIs.HiddenButton (UIs.ResignButton, caissa);
        }
		UIs.caissaEffect.EnableCaissaButton (isUserTurn);

        if (isUserTurn) {
            UIs.board.ReorderGamePosition ();
        }

        // The count goes down once per opponent turn, e.g. 3 becomes 2 when the opponent's turn
        // begins.
        if (!isUserTurn && this._caissaCount > 0)
        {
            SetCaissaCount(this._caissaCount - 1);
        }

	}

    protected override void DidEnd()
    {
        UIs.caissaEffect.EnableCaissaButton (false);
        // Results are stored from white's side, so they are inverted when the user plays black.
        ShowResult (isUserWhite ? game.whiteResult : game.whiteResult.Inverse (), this.resultType(isUserWhite));
    }
	#endregion
	
	#region Caissa
	public override void ClickCaissa()
	{
        // On first use the confirmation alert sets the preference to 1 before it is shown, so
        // choosing "Caissa" re-enters this method on the direct path and even "Cancel" suppresses
        // the alert from then on. Clicking again while Caissa is active replays the effect through
        // CaissaAddUp.
        if (PlayerPrefs.GetInt("caissa_click", 0) == 1) {
            if (!caissa && isUserTurn) {
                CaissaStart ();
            } else if (caissa) {
                CaissaAddUp ();
            }
        } else {
            PlayerPrefs.SetInt("caissa_click", 1);
            new Alert().Show("Caissa", "Caissa, the world-class AI, will show you the best moves 3 times. Do you want to use Caissa? (Don't show this message next time)", new string[] { "Caissa", "Cancel" }, (i) => {
                if (i == 0) {
                    ClickCaissa();
                }
            }, string.Empty);
        }
	}

    private void CaissaUseEffect()
    {
        ChessBGM.PlayCaissaStartVoice (GameBGM.SoundEffect ());
        UIs.caissaEffect.CaissaStart();
        TweenAlpha.Begin (UIs.BottomBackgroundSprite.gameObject, 0.3f, 0.7f);
    }

	protected virtual void CaissaAddUp()
	{
        CaissaUseEffect();
	}
	
	protected virtual void CaissaStart()
	{
		caissa = true;
		UIs.board.CancelBoardInteractionState ();
		UIs.board.DismissBoardEffect (BoardEffect.Type.CanMove);
		UIs.HiddenButton (UIs.DrawButton, true);
		UIs.HiddenButton (UIs.ResignButton, true);

        ChessBGM.PlayCaissa (GameBGM.Instance);

        CaissaUseEffect();
	}

	protected void CaissaMove(string oneMove, Action callback)
	{
		// The first four characters give the from and to squares; a fifth character is parsed as
		// the piece type to move as, otherwise Blank is passed.
		Coordinate[] from_to = Coordinate.FromTo (oneMove.Substring (0, 4));
		if (oneMove.Length == 5) {
			CaissaMove (from_to [0], from_to [1], Chess.Piece.GetPiece (oneMove.Substring (4, 1)).type, callback);
		} else {
			CaissaMove (from_to [0], from_to [1], Chess.Piece.Type.Blank, callback);
		}
	}

	/// <summary>
	/// Animates one suggested move: the piece is highlighted and slowed to a 0.3s move, played
	/// after 0.5s, and 0.3s later its speed returns to 0.1s, the highlight is erased and callback
	/// runs, about 0.8s in all.
	/// </summary>
	protected void CaissaMove(Coordinate from, Coordinate to, Chess.Piece.Type type, Action callback)
	{
		var piece = UIs.board.piece (from);
		piece.GetComponent<Piece> ().SetMoveTime (0.3f);
		var boardEffect = UIs.board.boardEffect.Set (BoardEffect.Type.CaissaMove, piece.transform);
		ExtensionsDelayAction.DelayAction.Delay (this, () => {
			Move (from, to, type);
			ExtensionsDelayAction.DelayAction.Delay(this, () => {
				piece.GetComponent<Piece>().SetMoveTime(0.1f);
				UIs.board.boardEffect.Erase(boardEffect);
				if(callback != null){
					callback();
				}
			},0.3f);
		}, 0.5f);
	}
	
	protected virtual void CaissaEnd(bool abnormalyEnd = false)
	{
		caissa = false;
        // Only an abnormal end unlocks the board here; a normal end leaves canInteractionBoard as
        // it is.
        if (abnormalyEnd) {
            canInteractionBoard = true;
        }
        if (abnormalyEnd) {
            ChessBGM.PlayCaissaErrorVoice(GameBGM.SoundEffect());
        } else {
            ChessBGM.PlayCaissaEndVoice (GameBGM.SoundEffect ());
        }
        PlayCurrentGameBGM ();
		UIs.caissaEffect.CaissaErase();
		// Restores the bottom background that CaissaUseEffect dimmed to 0.7 alpha.
		TweenAlpha.Begin (UIs.BottomBackgroundSprite.gameObject, 0.3f, 1f);
	}
	#endregion
}
