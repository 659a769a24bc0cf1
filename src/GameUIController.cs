/*
 * Central view layer of the chess match screen. It keeps two UserData panels (front and back), the
 * board, the piece-count panels and the cut-in, waiting and result effects in step, and forwards
 * every button click to a GameUIControllerDelegate. The delegate must be assigned through
 * uiDelegate so that Initialize receives this controller before any click arrives. Flipping sides
 * goes through Inverse, which swaps all shown player details between the two panels. Awake wires
 * the cut-in callbacks, so a callback set with SetCutinCallback runs once at the end of the next
 * cut-in.
 */
using UnityEngine;
using Chess;
using ExtensionsDelayAction;

[ExecuteInEditMode]
public class GameUIController : MonoBehaviour {

	/// <summary>
	/// _inverse holds the last applied value of inverse. Update compares the two, so toggling
	/// inverse in the Inspector, which also runs in edit mode, applies Inverse exactly once.
	/// </summary>
	private bool _inverse;
	public bool inverse;
	public ScoreBar scoreBar;
	public UISprite BottomBackgroundSprite;
	public GameObject FrontTurnEffect;
	public GameObject BackTurnEffect;
	public GameObject BottomDrawOffered;
	public GameObject BottomNormal;
	public GameObject BottomDrawOffering;
	public EndCutinEffect endCutinEffect;	
	public UILabel DrawOfferingLabel;
	public CaissaEffectController caissaEffect;
	public GameObject CaissaComment;
	public GameObject CaissaRemainObject;
	public UISprite   CaissaRemainSprite;
	public GameObject CaissaNum2;
	public GameObject CaissaRemainBG;
	
	public UILabel CaissaPosessionLabel;
	
	public UIButton CaissaButton;
	public UIButton DrawButton;
	public UIButton ResignButton;
	public UIButton DrawDeclinedButton;
	public UIButton DrawAcceptButton;
	public UIButton WaitingCancelButton;

	public UserData FrontSideUserData;
	public UserData BackSideUserData;
	public UISprite[] PromotionSprites;
	public UIAtlas[] BoardAtlass;

	public SelectPromotionEffect selectPromotionEffect;

	public PieceCountData FrontGetPieceCount;
	public PieceCountData BackGetPieceCount;


	public GameObject GameContainer;
	public Board board;

	public WaitingEffect waitingEffect;
	public CutinEffect cutinEffect;
	/// <summary>
	/// Runs at the end of a cut-in and is then cleared by the end callback wired in Awake.
	/// </summary>
	public System.Action cutInCallbackAction;


	public GameObject tacticsPrefab;

	public GameObject uiRoot;
	public GameObject[] watchUIs;
	public GameObject[] gameUIs;
	public BGController bg;
	
	
	void Update(){
		if (_inverse != inverse) {
			_inverse = inverse;
			Inverse (inverse);
		}
	}
	
	/// <summary>
	/// Toggles the current orientation by passing the opposite of inverse.
	/// </summary>
	public void Inverse(){
		Inverse( ! inverse );
	}
	/// <summary>
	/// Swaps every displayed per-player value between the front and back panels instead of
	/// rebinding data. After the call, the front panel shows what the back panel showed.
	/// board.isFrontWhite is toggled on every call, whatever the value of i.
	/// </summary>
	public void Inverse(bool i){
		
		_inverse = inverse = i;
		board.isFrontWhite = !board.isFrontWhite;
		// The front panel is red when not inverted and the back panel is red when inverted, so
		// exactly one panel is red at a time.
		FrontSideUserData.red = !_inverse;
		BackSideUserData.red = _inverse;

		string front_name = FrontSideUserData.userName;
		string back_name = BackSideUserData.userName;
		FrontSideUserData.SetUserName( back_name );
		BackSideUserData.SetUserName( front_name );

		float front_rating = FrontSideUserData.rating;
		float back_rating = BackSideUserData.rating;
		FrontSideUserData.SetRating( back_rating );
		BackSideUserData.SetRating( front_rating );
		
		int front_time = FrontSideUserData.sec;
		int back_time = BackSideUserData.sec;
		FrontSideUserData.SetTimeSec( back_time );
		BackSideUserData.SetTimeSec( front_time );

		Texture2D front_avatar = FrontSideUserData.avatar;
		Texture2D back_avatar = BackSideUserData.avatar;
		FrontSideUserData.SetAvatar( back_avatar );
		BackSideUserData.SetAvatar( front_avatar );

		bool front_restrain = FrontSideUserData.restrain;
		bool back_restrain = BackSideUserData.restrain;

		// Restrain is called with the swapped flags so the avatar fade moves along with the value.
		FrontSideUserData.Restrain( back_restrain );
		BackSideUserData.Restrain( front_restrain );

		// winlose
		string front_win = FrontSideUserData.WinLoseSprite.spriteName;
		string back_win = BackSideUserData.WinLoseSprite.spriteName;
		FrontSideUserData.WinLoseSprite.spriteName = back_win;
		BackSideUserData.WinLoseSprite.spriteName = front_win;

		// timeEffect
		Color front_time_effect_color = FrontSideUserData.timeEffect.GetColor();
		Color back_time_effect_color = BackSideUserData.timeEffect.GetColor();
		FrontSideUserData.timeEffect.SetColor( back_time_effect_color );
		BackSideUserData.timeEffect.SetColor( front_time_effect_color );

		bool front_active = FrontSideUserData.timeActive;
		bool back_active = BackSideUserData.timeActive;
		// Turn activity is swapped through ActiveTurn so the time effect's visual state moves too,
		// not just the flag.
		FrontSideUserData.ActiveTurn( back_active );
		BackSideUserData.ActiveTurn( front_active );

		// TurnEffect
		Vector3 frontTurnEffectPosition = FrontTurnEffect.transform.position;
		Vector3 backTurnEffectPosition = BackTurnEffect.transform.position;
		// The turn effects trade world positions so each indicator stays beside its panel after
		// the swap.
		FrontTurnEffect.transform.position = backTurnEffectPosition;
		BackTurnEffect.transform.position = frontTurnEffectPosition;
	}

	GameObject[] BottomObjects {
		// A new array is built on each get. ShowBottomObject checks all three entries.
		get { return new GameObject[] { BottomDrawOffered, BottomDrawOffering, BottomNormal }; }
	}
	
	
	public UserData[] userDatas {
		// Index 0 is the front panel and index 1 is the back panel. ActiveTurnEffect depends on
		// this order.
		get { return new UserData[] { FrontSideUserData, BackSideUserData }; }
	}
	
	public PieceCountData[] GetPieceCounts {
		get { return new PieceCountData[] { FrontGetPieceCount, BackGetPieceCount }; }
	}
	
	ResultEffect resultEffect {
		get { return endCutinEffect.resultEffect; }
	}

	public GameUIControllerDelegate _uiDelegate;
	public GameUIControllerDelegate uiDelegate {
		get { return _uiDelegate; }
		// Setting the property calls Initialize with this controller right away. Writing the
		// public _uiDelegate field directly skips that step.
		set {
			_uiDelegate = value;
			_uiDelegate.Initialize( this );
		}
	}

	/// <summary>
	/// watchUIs and gameUIs are exclusive: this method shows the watch set and hides the game set,
	/// and ShowGameUIs does the reverse.
	/// </summary>
	public void ShowWatchUIs() {
		foreach( var go in watchUIs ) {
			go.SetActive( true );
		}
		foreach( var go in gameUIs ) {
			go.SetActive( false );
		}
	}
	public void ShowGameUIs() {
		foreach( var go in watchUIs ) {
			go.SetActive( false );
		}
		foreach( var go in gameUIs ) {
			go.SetActive( true );
		}
	}

	public void SetDrawOfferingText( string text ) {
		DrawOfferingLabel.text = text;
	}

	public void SetAtlas( int index ) {
		// The index must be within BoardAtlass.
		SetAtlas( BoardAtlass[index] );
	}
	public void SetAtlas( UIAtlas atlas ) {
		board.SetAtlas( atlas );
		// The promotion choice sprites switch to the same atlas and are resized to their native
		// size in it.
		foreach( var s in PromotionSprites ) {
			s.atlas = atlas;
			s.MakePixelPerfect();
		}
	}

	public bool IsFrontWhite() {
		return board.isFrontWhite;
	}

	public void InactiveTurnEffects() {
		foreach( var userData in userDatas ) {
			userData.InactiveTurn();
		}
	}
	
	public void ShowBottomObject( GameObject bottomObject ) {
		
		// Exactly the object equal to bottomObject ends up shown. Objects with an
		// IShowDismissEffect animate in or out, and the rest are just activated or deactivated.
		// Passing null, or an object not among the three, hides all of them.
		foreach( var go in BottomObjects ) {
			bool active = (bottomObject == go);
			
			IShowDismissEffect effect = (IShowDismissEffect)go.GetComponent( typeof(IShowDismissEffect) );
			if( effect != null ) {
				if( active ) {
					effect.Show();
				}
				else {
					effect.Dismiss();
				}
			}
			else {
				go.SetActive( active );
			}
		}
		
	}
	
	
	
	public void ActiveTurnEffect( bool front ) {
		// front true activates index 0 and deactivates index 1; front false does the reverse.
		userDatas[front?0:1].ActiveTurn();
		userDatas[front?1:0].InactiveTurn();
	}
	
	/// <summary>
	/// Turns the match buttons and board input on or off together. WaitingCancelButton is not part
	/// of this set. Null buttons are skipped inside EnableButton.
	/// </summary>
	public void EnableAllGameInteraction( bool e )
	{
		EnableButton(DrawButton, e);
		EnableButton(CaissaButton, e);
		EnableButton(ResignButton, e);

		EnableButton(DrawAcceptButton, e);
		EnableButton(DrawDeclinedButton, e);

		board.SetInteractionEnabled(e);
	}
	
	/// <summary>
	/// h defaults to true, so HiddenButton(b) hides the button and HiddenButton(b, false) shows it.
	/// </summary>
	public void HiddenButton(UIButton button, bool h=true) {
		button.gameObject.SetActive(!h);
	}
	
	public void EnableButton( UIButton button, bool e=true ) {
		if( button != null ) {
			button.isEnabled = e;
		}
	}
	public void DisableButton( UIButton button ) {
		EnableButton(button,false);
	}
	
	
	// End Game
	public void ShowReason( Chess.Game.Result result ) {
		
		// Input is locked first so the board and match buttons cannot be used while the
		// end-of-game reason is shown.
		EnableAllGameInteraction(false);
		
		endCutinEffect.ShowReason( result );
		
	}
		
	public void ShowResult( Chess.Game.Result result, GameController.ResultType resultType, GameController.OpponentType opponentType, System.Action callback ) {
		
		EnableAllGameInteraction(false);

		endCutinEffect.Show( result, resultType, opponentType, callback );
	}
	
	// Tactics
	public void ShowTactics( string text, string category ) {
		// Nothing is created when the player preference for effects is off.
		if (!ChessPlayerPrefs.GetShowEffect()) return;
		// Each call instantiates a new effect object and parents it to uiRoot.
		GameObject tacticsEffect = Instantiate(tacticsPrefab);
		tacticsEffect.transform.parent = uiRoot.transform;
		int index = 1;
		// Maps the category to a style index: "opening" gives 0, "other" gives 2, and "tactics" or
		// any unknown category gives 1.
		switch (category) {
		case "opening":
			index = 0;
			break;
		case "tactics":
			index = 1;
			break;
		case "other":
			index = 2;
			break;
		default:
			index = 1;
			break;
		}
		tacticsEffect.GetComponent<TacticsEffect>().SetTactics(text, 1.5f, index);
		
		tacticsEffect.SetActive(true);
	}
	/// <summary>
	/// These click handlers only forward to uiDelegate, so each one throws if no delegate has been
	/// set.
	/// </summary>
	public void ClickUserAvatarFront() {
		uiDelegate.ClickUserAvatar( true );
	}
	public void ClickUserAvatarBack() {
		uiDelegate.ClickUserAvatar( false );
	}

	public void ClickPromotionQueen() {
		uiDelegate.ClickPromotionQueen();
	}
	public void ClickPromotionRook() {
		uiDelegate.ClickPromotionRook();
	}
	public void ClickPromotionBishop() {
		uiDelegate.ClickPromotionBishop();
	}
	public void ClickPromotionKnight() {
		uiDelegate.ClickPromotionKnight();
	}

	public void ClickCaissa() {
		uiDelegate.ClickCaissa();
	}
	public void ClickDrawOfferAccept() {
		uiDelegate.ClickDrawOfferAccept();
	}
	public void ClickDrawOfferDeclined() {
		uiDelegate.ClickDrawOfferDeclined();
	}
	public void ClickResign() {
		uiDelegate.ClickResign();
	}
	public void ClickDraw() {
		uiDelegate.ClickDraw();
	}

	public void ClickResultPlay(){
		uiDelegate.ClickResultPlay();
	}
	public void ClickResultRematch(){
		uiDelegate.ClickResultRematch();
	}
	public void ClickResultTop(){
		uiDelegate.ClickResultTop();
	}
	public void ClickResultFacebook(){
		uiDelegate.ClickResultFacebook();
	}
	public void ClickResultTwitter(){
		uiDelegate.ClickResultTwitter();
	}
	public void ClickWaitingCancel(){
		uiDelegate.ClickWaitingCancel();
	}

	/// <summary>
	/// Sets the orientation outright, unlike Inverse, and passes it on to the cut-in and result
	/// effects so they match the board.
	/// </summary>
	public void SetFrontWhite( bool front ) {
		
		board.isFrontWhite = front;
		
		cutinEffect.SetFrontWhite( front );
		resultEffect.SetFrontWhite( front );
		
	}
	
	public void SetRatings( int front_rating, int back_rating ) {
		// The integer ratings are widened to float by SetRating.
		FrontSideUserData.SetRating( front_rating );
		BackSideUserData.SetRating( back_rating );
	}
	
	public void DismissRatings() {
		FrontSideUserData.DismissRating();
		BackSideUserData.DismissRating();
	}
	public void DismissTimes() {
		FrontSideUserData.DismissTime();
		BackSideUserData.DismissTime();
	}
	
	public void DismissWinRecord() {
		foreach( var data in userDatas ) {
			data.DismissWinRecord();
		}
	}
	
	public void DisableWaitingCancel() {
		WaitingCancelButton.gameObject.SetActive(false);
	}
	
	public void SetFrontAvatar( Texture2D avatar ) {
		FrontSideUserData.SetAvatar( avatar );
	}
	public void SetBackAvatar( Texture2D avatar ) {
		BackSideUserData.SetAvatar( avatar );
	}
	public void SetAvatars( Texture2D front_avatar, Texture2D back_avatar) {
		SetFrontAvatar( front_avatar );
		SetBackAvatar( back_avatar );
	}
	
	public void SetNames( string front_name, string back_name ) {
		SetFrontName( front_name );
		SetBackName( back_name );
	}

	public void SetFrontName( string front_name ) {
		FrontSideUserData.SetUserName( front_name );
	}

	public void SetBackName( string name ) {
		BackSideUserData.SetUserName( name );
	}

	public void ShowWaiting() {
		waitingEffect.gameObject.SetActive(true);
	}
	
	public void DismissWaiting() {
		// A missing waitingEffect is tolerated here, unlike in ShowWaiting.
		if(waitingEffect != null){
			waitingEffect.EndWaiting();
		}
	}

	public void SetCutinCallback( System.Action action ) {
		cutInCallbackAction = action;
	}

	/// <summary>
	/// The waiting effect is ended before the cut-in starts. The opponent type is passed as its
	/// integer value.
	/// </summary>
	public void Cutin( GameController.OpponentType opponentType ) {

		DismissWaiting();

		// カットインエフェクト表示
		cutinEffect.gameObject.SetActive( true );
		cutinEffect.StartCutin( (int)opponentType );

	}
	
	public void ShowGameBoard() {
		GameContainer.gameObject.SetActive(true);
	}
	public void DisableGameBoard() {
		GameContainer.gameObject.SetActive(false);
	}
	
	public void Promote( Coordinate to, Chess.Piece.Type promotionType ) {
		board.Promote( to, promotionType );
	}

	public void ShowCaissaComment( bool show ) {
		CaissaComment.SetActive( show );
	}

	/// <summary>
	/// The comment bubble starts hidden. The board appears once the cut-in reports its background
	/// visible. The stored callback runs at most once per cut-in because it is cleared afterward,
	/// so each Cutin needs a new SetCutinCallback if a callback is wanted.
	/// </summary>
	void Awake() {
		ShowCaissaComment(false);
		
		cutinEffect.visibleBackgroundCallback = () => {
			ShowGameBoard();
			bg.ResetNormal();
		};
		cutinEffect.endCallback = () => {
			if( cutInCallbackAction != null ) {
				cutInCallbackAction();
			}
			cutInCallbackAction = null;
		};
		
		cutinEffect.gameObject.SetActive(true);
	}
}
