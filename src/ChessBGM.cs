// Picks the music track (GameBGM entry) and the voice (GameSoundEffect entry) for each situation of the app and plays it.
public static class ChessBGM
{
	public static void PlayOpening( GameBGM bgm ) { bgm.PlayMusic( "Opening" ); }
	public static void PlayShop( GameBGM bgm ) { bgm.PlayMusic( "Shop" ); }
	public static void PlaySearch( GameBGM bgm ) { bgm.PlayMusic( "Search" ); }
	public static void PlayLive( GameBGM bgm ) { bgm.PlayMusic( "Live" ); }
	public static void PlayWaiting( GameBGM bgm ) { bgm.PlayMusic( "Waiting" ); }
	public static void PlayGameA( GameBGM bgm ) { bgm.PlayMusic( "GameA" ); }
	// Once either side has more than 9 points of pieces.
	public static void PlayGameB( GameBGM bgm ) { bgm.PlayMusic( "GameB" ); }
	public static void PlayCaissa( GameBGM bgm ) { bgm.PlayMusic( "Caissa" ); }

	// "CutinHard", "CutinNormal" or "CutinEasy", once.
	public static void PlayCutin( GameBGM bgm, GameController.OpponentType opponentType )
	{
		bgm.PlayMusic( "Cutin" + opponentType, false );
	}

	// "ResultWin", "ResultDraw" or "ResultLose", once.
	public static void PlayResult( GameBGM bgm, GameController.ResultType resultType )
	{
		string name = "ResultLose";
		switch( resultType ) {
		case GameController.ResultType.WinGreat:
		case GameController.ResultType.Win:
			name = "ResultWin";
			break;
		case GameController.ResultType.DrawWin:
		case GameController.ResultType.Draw:
		case GameController.ResultType.DrawLose:
			name = "ResultDraw";
			break;
		}
		bgm.PlayMusic( name, false );
	}

	public static void PlayStartVoice( GameSoundEffect se, bool isUserWhite )
	{
		se.PlayOneShot( isUserWhite ? "VoiceStartWhite" : "VoiceStartBlack" );
	}

	public static void PlayCaissaStartVoice( GameSoundEffect se ) { se.PlayOneShot( "VoiceCaissaStart" ); }
	public static void PlayCaissaEndVoice( GameSoundEffect se ) { se.PlayOneShot( "VoiceCaissaEnd" ); }
	public static void PlayCaissaErrorVoice( GameSoundEffect se ) { se.PlayOneShot( "VoiceCaissaError" ); }

	// "Voice" + the reason's name, e.g. "VoiceCheckmate", "VoiceTimeout", "VoiceStalemate".
	public static void PlayReasonVoice( GameSoundEffect se, Chess.Game.Result result )
	{
		se.PlayOneShot( "Voice" + ( result.IsDraw() ? result.drawType.ToString() : result.winLoseType.ToString() ) );
	}

	// The voice for a check, a promotion, castling or en passant; false for any other move.
	public static bool PlayStateVoice( GameSoundEffect se, Chess.Game.State state )
	{
		string name = state.inCheck ? "VoiceCheck"
			: state.promoted ? "VoicePromotion"
			: state.castling ? "VoiceCastling"
			: state.enpassant ? "VoiceEnPassant"
			: null;
		if( name == null ) return false;
		se.PlayOneShot( name );
		return true;
	}

	// Counts down the last ten seconds ("Byoyomi10" .. "Byoyomi1"); false for any other second.
	public static bool PlayByoyomiVoice( GameSoundEffect se, int seconds )
	{
		if( seconds < 1 || seconds > 10 ) return false;
		se.PlayOneShot( "Byoyomi" + seconds );
		return true;
	}

	// The voice of a tactic the server names by id: "Effect" + id.
	public static void PlayEffectVoice( GameSoundEffect se, string effectId )
	{
		se.PlayOneShot( "Effect" + effectId );
	}
}
