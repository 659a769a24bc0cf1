/*
 * One player's panel on the match screen: name, avatar, clock, rating and rating change, win/loss
 * record, connection icon and chat bubble, colored red or blue by side. Each setter writes every
 * label in the matching serialized array, so one panel can drive several copies of the same value.
 * Numeric fields start at -1, meaning "not set". Color changes are applied lazily: Update, which
 * also runs in edit mode, restyles the labels and backgrounds whenever red differs from the last
 * applied value.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UserData : MonoBehaviour {
	public bool red;
	public bool front;
	public bool restrain;
	[SerializeField]
	UISprite BackgroundSprite;
	[SerializeField]
	UISprite BackgroundRibbonSprite;
	[SerializeField]
	UISprite BackgroundPlainSprite;
	[SerializeField]
	PieceCountData pieceCountData;
	// Chat
	[SerializeField]
	private GameObject chatBox;
	/// <summary>
	/// Counts the chats shown so far, so a delayed hide acts only for the most recent message.
	/// </summary>
	int chatCount;

	
	public UISprite WinLoseSprite;
	public void ShowWinLoseSprite( bool show ) {
		// The object is activated either way, and alpha then tweens to 1 or 0 over 0.2 seconds.
		// The start value is clamped so it is not below 0 when showing and not above 1 when
		// hiding.
		this.WinLoseSprite.gameObject.SetActive(true);
		WinLoseSprite.alpha = show ? Mathf.Max( 0f, WinLoseSprite.alpha ) : Mathf.Min( 1f, WinLoseSprite.alpha );
		TweenAlpha.Begin( WinLoseSprite.gameObject, 0.2f, show ? 1f : 0f );
	}
	public void SetWinLoseSprite( int win ) {
		string spriteName = string.Empty;
		// A positive win gives "win", a negative one gives "lose", and zero gives "draw".
		if( win > 0 ) {
			spriteName = "win";
		}
		else if( win < 0 ) {
			spriteName = "lose";
		}
		else {
			spriteName = "draw";
		}
		WinLoseSprite.spriteName = spriteName;
	}

	
	public void ActiveTurn( bool active )
	{
		if( active ) {
			ActiveTurn();
		}
		else {
			InactiveTurn();
		}
	}


	public void ShowArrow( bool show ) {
		timeEffect.ShowArrow( show );
	}

	public void ActiveTurn(){
		timeEffect.TimeActive();
		// timeActive mirrors the time effect's state so GameUIController.Inverse can read it and
		// swap it between panels.
		timeActive = true;
	}
	public void InactiveTurn(){
		timeEffect.TimeInactive();
		timeActive = false;
	}

	public void AddTime( float time ){
		timeEffect.ShowTimeIncreaseEffect( time, 1.0f );
	}

	public string SpriteName( GameController.ConnectionState c )
	{
		string spriteName = string.Empty;
		// Front panels use red connection icons and back panels use blue ones. An unlisted state
		// gives an empty sprite name.
		switch (c)
		{
		case GameController.ConnectionState.Good:
			spriteName = front ? "connect_red01" : "connect_blue01";
			break;
		case GameController.ConnectionState.Bad:
			spriteName = front ? "connect_red02" : "connect_blue02";
			break;
		case GameController.ConnectionState.Thinking:
			spriteName = front ? "connect_red03" : "connect_blue03";
			break;
		case GameController.ConnectionState.Delay:
			spriteName = front ? "connect_red05" : "connect_blue05";
			break;
		default:
			break;
		}
		return spriteName;
	}

	public void ShowTmpConnectionState( GameController.ConnectionState c, float display_time = 1.0f ) {
		ShowConnectionState(c);
		// Schedules DismissConnectionState after display_time seconds. Any later
		// ShowConnectionState cancels that pending call first, so a state shown later is not
		// hidden by an earlier temporary one.
		Invoke( "DismissConnectionState", display_time );
	}
	
	public void ShowConnectionState( GameController.ConnectionState c ) {

		// Cancels any pending timed dismissal from ShowTmpConnectionState.
		CancelInvoke( "DismissConnectionState" );

		ConnectionSprite.gameObject.SetActive( true );
		
		ConnectionSprite.spriteName = SpriteName( c );
		ConnectionSprite.MakePixelPerfect();

	}

	public void ShowChat( string chat_message ) {
		
		GameBGM.SoundEffect().PlayOneShot("ChatSound");
		
		chatBox.SetActive( true );
		UILabel chat_label = chatBox.GetComponentInChildren<UILabel>();

        // The messages "on" and "off" are shown in capitals with their own colors; any other text
        // is shown in black.
        switch (chat_message) {
		case "on":
			chat_message = "ON";
			chat_label.color = new Color(0f, 0.6039216f, 0.25490198f);
			break;
		case "off":
			chat_message = "OFF";
			chat_label.color = Color.red;
			break;
		default:
			chat_label.color = Color.black;
			break;
		}
		
		chat_label.text = chat_message;
		// For example, two chats one second apart get counts 1 and 2. The first delayed hide sees
		// 1 != 2 and returns, so the second message stays up for its full 3 seconds.
		int shown = ++chatCount;
		ExtensionsDelayAction.DelayAction.Delay( this, () => {
			if( shown != chatCount ) return;
			chat_label.text = string.Empty;
			chatBox.SetActive( false );
		}, 3.0f );
	}

	public void DismissConnectionState() {
		ConnectionSprite.gameObject.SetActive( false );
		// The chat bubble is hidden too, so a timed-out connection icon also clears any chat on
		// screen.
		chatBox.SetActive( false );
	}

	
	// 勝率を計算して表示
	public void SetAgainstWinRate( float winRate ) {
		// The rate is rounded to thousandths. For example, 0.4567 gives 457 and ".457", while 1.0
		// gives 1000 and "1.000". The leading "1" is added only at 1000 or more.
		int rate = (int) System.Math.Round( 1000.0 * winRate );
		string label = string.Format( "{0}.{1:D3}", rate >= 1000 ? "1" : "", rate % 1000 );
		SetLabelTexts( label, AgainstWinRateLabels );
	}
	public void SetAgainstWinRate() {
		// Both counts must be set (not -1) and at least one game played. For example, 3 wins and 1
		// loss give 0.75, shown as ".750".
		if( againstWin >= 0 && againstLose >= 0 && (againstWin + againstLose) > 0 ) {
			SetAgainstWinRate( 1.0f * againstWin / (againstWin + againstLose) );
			return;
		}

		// Zero games show ".000". If either count is still -1, the label shows ".---".
		string label = ( (againstWin == 0) && (againstLose == 0) ) ? ".000" : ".---";
		SetLabelTexts( label, AgainstWinRateLabels );
	}
	public void SetWinLose() {
		// Totals still at -1 are shown as 0. For example, win 5 with lose unset gives "5-0".
		SetLabelTexts( "" + Mathf.Max(0, win) + "-" + Mathf.Max(0, lose), TotalWinLoseLabels );
		
		
	}
	
	
	public void SetAgainstWin( int againstWin ) {
		this.againstWin = againstWin;
		SetAgainstWinRate();
	}
	public void SetAgainstLose( int againstLose ) {
		this.againstLose = againstLose;
		SetAgainstWinRate();
	}
	
	public void SetTotalWin( int win ) {
		this.win = win;
		SetLabelTexts( win, TotalWinLabels );
		SetWinLose();
	}
	public void SetTotalLose( int lose ) {
		this.lose = lose;
		SetLabelTexts( lose, TotalLoseLabels );
		SetWinLose();
	}
	public void SetWinStreak( int streak ) {
		SetLabelTexts( streak, WinStreakLabels );
	}
	
	public void SetUserName( string name ) {
		SetLabelTexts( name, NameLabels );
		userName = name;
	}
	
	public void SetAvatar( Texture2D texture ) {
		// The texture is kept in avatar so GameUIController.Inverse can move it to the other
		// panel.
		avatar = texture;

		foreach( var t in AvatarTextures ) {
			t.mainTexture = texture;
		}
	}
	
	
	
	public TimeEffect timeEffect;
	
	public int sec = -1;
	public string TimeSeparator = ":";
	/// <summary>
	/// A negative sec, including the initial -1, blanks the clock. For example, 125 seconds shows
	/// "02:05" and 6000 seconds shows "100:00".
	/// </summary>
	public void SetTimeSec( int sec ) {
		this.sec = sec;
		if( sec >= 0 ) {
			TimeSeparator = ":";
			SetLabelTexts( string.Format( "{1:D2}{0}{2:D2}", TimeSeparator, sec / 60, sec % 60 ) , TimeLabels );
		}
		else {
			SetLabelTexts( string.Empty, TimeLabels );
		}
		
	}
	
	
	
	public string userName;
	public Texture2D avatar;

	
	[SerializeField]
	UISprite ConnectionSprite;
	[SerializeField]
	private UILabel[] NameLabels;
	[SerializeField]
	private UITexture[] AvatarTextures;
	
	
	[SerializeField]
	private UILabel[] TimeLabels;
	[SerializeField]
	private UILabel[] TimeObjects;

	[SerializeField]
	private UILabel[] RatingLabels;
	[SerializeField]
	private UILabel[] NewRatingLabels;
	[SerializeField]
	private UILabel[] RatingDiffLabels;
	
	[SerializeField]
	private UILabel[] WinStreakLabels;
	[SerializeField]
	private UILabel[] TotalWinLabels;
	[SerializeField]
	private UILabel[] TotalLoseLabels;
	[SerializeField]
	private UILabel[] TotalWinLoseLabels;
	[SerializeField]
	private UILabel[] AgainstWinRateLabels;
	
	[SerializeField]
	private GameObject[] RatingObjects;
	[SerializeField]
	private GameObject[] WinLoseObjects;
	[SerializeField]
	private GameObject[] WinStreakObjects;
	[SerializeField]
	private GameObject[] WinRateObjects;

	private bool _red;

	private static Color redColor = new Color( 252.0f/255, 64.0f /255, 70.0f/255 );
	private static Color blueColor = new Color( 130.0f/255, 225.0f/255, 1 );

	private static Color diffPlusColor = new Color( 255.0f/255, 186.0f /255, 0 );
	private static Color diffMinusColor = new Color( 28.0f/255, 177.0f/255, 1 );

	/// <summary>
	/// Restyling happens only when red changes, so setting red alone is enough; the change appears
	/// on the next frame. The plain background sprite name also depends on front.
	/// </summary>
	void Update(){
		if( _red != red ) {
			_red = red;
			foreach( var label in TimeLabels ) {
				label.color = _red ? redColor : blueColor;
			}
			BackgroundSprite.spriteName = _red ? "play_my3" : "play_enemy2";
			BackgroundRibbonSprite.spriteName = _red ? "play_my_time" : "play_enemy_time";
			BackgroundPlainSprite.spriteName = "bg_" + (front ? "bottom" : "up" ) + "_" + (red ? "red" : "blue");
			pieceCountData.SetLabelColor( _red ? redColor : blueColor );
		}
	}

	static void SetLabelTexts( string t, UILabel[] labels ) {
		foreach( var label in labels ) {
			label.text = t;
		}
	}

	static void SetLabelTexts( int t, UILabel[] labels ) {
		SetLabelTexts( t+"", labels );
	}

	/// <summary>
	/// -1 marks a value that is not set yet. SetNewRating treats rating as the previous value, so
	/// SetRating should come first for the difference to mean anything.
	/// </summary>
	public float rating = -1;
	int win = -1;
	int lose = -1;
	int againstWin = -1;
	int againstLose = -1;
	
	public void SetRating( float rating ) {
		this.rating = rating;
		foreach( var label in RatingLabels ) {
			label.text = ( (int)rating ) + "";
		}
		foreach( var obj in RatingObjects ) {
			obj.SetActive( true );
		}
	}
	public void SetNewRating( float rating ) {
		// The difference is computed before rating is overwritten. For example, going from 1500 to
		// 1488 shows "-12" in the minus color.
		SetDiffRating( rating - this.rating );
		this.rating = rating;
		SetNewRatingText ( ((int)rating) + "" );
	}
	void SetDiffRating( float diff ) {
		foreach( var label in RatingDiffLabels ) {
			label.gameObject.SetActive( true );
			// A zero difference counts as a gain and shows "+0".
			label.text = diff >= 0 ? "+" + Mathf.Abs( diff ) : "-" + Mathf.Abs( diff );
			label.color = diff >= 0 ? diffPlusColor : diffMinusColor;
		}
	}
	public void SetNewRatingText( string text ) {
		SetLabelTexts( text, NewRatingLabels );
	}
	public void SetStreakText( string text ) {
		SetLabelTexts( text, WinStreakLabels );
	}



	/// <summary>
	/// The labels are cleared and the objects hidden, but rating is kept, so a later SetNewRating
	/// still compares against it.
	/// </summary>
	public void DismissRating() {
		foreach( var label in RatingLabels ) {
			label.text = "";
		}
		foreach( var obj in RatingObjects ) {
			obj.SetActive( false );
		}
	}
	

	public bool timeActive;
	
	public void DismissWinRecord() {
		foreach( var obj in WinLoseObjects ) {
			obj.SetActive( false );
		}
		foreach( var obj in WinStreakObjects ) {
			obj.SetActive( false );
		}
		foreach( var obj in WinRateObjects ) {
			obj.SetActive( false );
		}
	}
	

	/// <summary>
	/// Only the time labels are hidden; sec keeps its value.
	/// </summary>
	public void DismissTime() {
		foreach( var label in TimeLabels ) {
			label.gameObject.SetActive( false );
		}
	}
	
	

	public void Restrain( bool e ) {
		restrain = e;
		foreach( UITexture t in AvatarTextures ) {
			// A restrained avatar fades to half alpha over 0.3 seconds, and an unrestrained one
			// fades back to full alpha.
			TweenAlpha.Begin( t.gameObject, 0.3f, e ? 0.5f : 1f );
		}
	}
}
