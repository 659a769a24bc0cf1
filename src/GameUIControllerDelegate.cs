// The game controller behind the game screen: it is initialized with the screen and gets its button presses.
public interface GameUIControllerDelegate {
	void Initialize( GameUIController uiController );
	void ClickUserAvatar( bool front );
	void ClickPromotionQueen();
	void ClickPromotionRook();
	void ClickPromotionBishop();
	void ClickPromotionKnight();
	void ClickCaissa();
	void ClickDrawOfferAccept();
	void ClickDrawOfferDeclined();
	void ClickResign();
	void ClickDraw();
	void ClickResultPlay();
	void ClickResultRematch();
	void ClickResultTop();
	void ClickResultFacebook();
	void ClickResultTwitter();
	void ClickWaitingCancel();
}
