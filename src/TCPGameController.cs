using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Chess;
using ExtensionsDelayAction;
using VelteVia;

public class TCPGameController : PlayerGameController, ChessGameTCPIPDelegate {
	public ChessGameTCPIP tcpip;
	bool isNetworkGameStarted = false;
	bool isNetworkGameEnded = false;
	int caissaPossession = 0;
	int caissaDeposit = 0;
	bool sendCaissaAgain = false;
	float CaissaLimitTime = 2.0f;
	bool drawOffered = false;
	bool drawOffering = true;
	JSONObject alertJson;
	bool add_time_game_mode = false;
	bool tapjoyShowed = false;
	float lastByoyomiSec = -1;


	Queue<Action> beforeGameRecvActionQueue = new Queue<Action>();
	#region chatpopup
	public List<JSONObject> chat_message_jsons;
	CellManager cellManager = new CellManager();
	Vector3 gridPosition;
	[SerializeField]
	GameObject ChatPopupContent;
	[SerializeField]
	UIScrollView ChatScrollView;
	[SerializeField]
	UIGrid grid;
	[SerializeField]
	GameObject ChatCell;
	bool opponent_chat_show_flag = true;
	[SerializeField]
	GameObject chat_box_front;


	public void OpenChatPopup() {
		Action DisplayPopUp = () => {
			ChatPopupContent.SetActive(true);
			cellManager.SetCellPrefab(ChatCell);
			cellManager.SetScrollView(ChatScrollView, true, true);
			gridPosition = grid.transform.localPosition;
			SetCells(chat_message_jsons);
		};

		if(chat_message_jsons == null) {
			LoadChatMessages(DisplayPopUp);
		} else{
			DisplayPopUp();
		}
	}

		public void LoadChatMessages(Action successAction) {
			(new HTTPWWW()).SimpleJSONGetURL(WebServerEnvironment.API.InGameChats(), (JSONObject jsons) => {
				if(jsons.HasField("chats")) {
					chat_message_jsons = new List<JSONObject>();
					foreach(var chat in jsons["chats"].list) {
						chat_message_jsons.Add(chat);
					}
					successAction();
				}
			});
		}

		public void SetCells(List<JSONObject> jsonList) {
			grid.transform.localPosition = gridPosition;
			Action<GameObject, JSONObject> addData = (go, json) => {
				var cell = go.GetComponent<ChatCell>();
				cell.SetData(json);
				cell.chatText.text = json["text"].str;
				cell.ClickOnLabel = delegate() {
					SendChatMessage(cell.id.ToString());
					ClosePopUp();
				};
			};
			cellManager.SetJSONList(jsonList.ToArray(), addData);
			cellManager.LoadData(false);
		}

		public void SendChatMessage(string id) {
			tcpip.Send("chat " + id, true);
			ClosePopUp();
		}

		public void ClosePopUp() {
			ChatPopupContent.SetActive(false);
		}

		public void TurnOffChat() {
			opponent_chat_show_flag = !opponent_chat_show_flag;
			var t = opponent_chat_show_flag ? "on" : "off";
			SetUsersData((u, ud, w) => {
				if (isUserWhite && !w) {
					ud.ShowChat(t);
				} else if (!isUserWhite && w) {
					ud.ShowChat(t);
				}
			});
		}
	#endregion chatpopup


	public override void ClickUserAvatar (bool front) {
		GameUser user = User(front);
		#if !NOT_LIVE_SERVER
		if (isNetworkGameEnded) {
			if (alertJson != null) {
				GeneralAlert.Show(alertJson, () => {
					ClickUserAvatar(front);
				});
				alertJson = null;
			} else {
				new Alert().Show(user.name, user.Summary(), new string[]{ "Detail", "Cancel" }, delegate(int i) {
					if (i == 0) {
						SceneManager.Instance.LoadNewSceneWithNoStack(ChessSceneID.MyPageSceneID(SceneManager.Instance), "user_id", user.id);
					}
				});
			}
		} else {
			if (front) {
				if (!ChatPopupContent.activeSelf && !chat_box_front.activeSelf && opponent_chat_show_flag) {
					OpenChatPopup();
				}
			} else {
				TurnOffChat();
			}
		}
		#endif
	}

	protected override void TimerSet (float sec, bool front) {
		base.TimerSet (sec, front);
		if (isUserTurn && front && add_time_game_mode) {
			int roundedSec = (int)sec;
			if ((int)sec != (int)lastByoyomiSec) {
				var gapSec = Mathf.Abs(lastByoyomiSec - sec);
				var isPlayerVoice = lastByoyomiSec < 0 || 0.9f < gapSec && gapSec < 1.2f;
				if (isPlayerVoice && ChessBGM.PlayByoyomiVoice(GameBGM.SoundEffect(), roundedSec)) {
					lastByoyomiSec = sec;
				}
			}
			
			if (caissa && sec < 0.3f) {
				StopTimerByCaissaMove();
			}
		}
	}

	protected override void Timeout(bool front)  {
		if (front && isNetworkGameStarted) {
			tcpip.Send("lose timeout", true);
			UIs.ShowReason(new Game.Result(DrawType.Timeout));
		}
	}

	#region ChessGameTCPIPDelegate

	public void StartConnect() {
	}

	public void DidConnect() {
	}

	public void DidReceiveLine (string line) {
		ChessGameTCPIP.DidReceiveLineToDelegate(this, line);
	}

	public void RecvChat (string chat_side, string chat_message) {
		SetUsersData((u, ud, w) => {
			if(opponent_chat_show_flag) {
				if(chat_side == "w" && w) {
					ud.ShowChat(chat_message);
				} else if(chat_side == "b" && !w) {
					ud.ShowChat(chat_message); 
				}
			}
		});
	}

	public void RecvComment (string comment) {
	}

	public void RecvAudience (int count) {
	}

	public void RecvUserData (string cmd, float wu, float bu) {
		switch (cmd) {
		case "user_add_time":
			add_time_game_mode = true;
			SetUsersData((u, ud, w) => {
				var add = w ? wu : bu;
				if(add > 0) {
					var front = isUserWhite == w;
					ud.AddTime(add);
					if(front) {
						frontTime += add;
					} else {
						backTime += add;
					}
				}
			});
			break;
		case "user_time":
			if (game.whiteStartTime < 0) {
				game.whiteStartTime = wu;
			}
			if (game.blackStartTime < 0) {
				game.blackStartTime = bu;
			}
			SetUsersData((u, ud, w) => {
				var front = isUserWhite == w;
				var st = w ? wu : bu;
				var bt = front ? frontTime : backTime;
				var t = front ? st : ((int)st) + 0.99f;
				var inter = (int)st - (int)bt;
				if (inter > 3f) {
					ud.ShowTmpConnectionState(GameController.ConnectionState.Delay, 2);
				}
				TimerSet(t, front);
			});
			break;
		case "user_rating":
			SetUsersData((u, ud, w) => {
				u.rating = w ? wu : bu;
				if(isNetworkGameEnded) {
					ud.SetNewRating(u.rating);
				} else {
					ud.SetRating(u.rating);
				}
			});
			break;
		case "user_record_against_opponent":
			SetUsersData((u, ud, w) => {
				ud.SetAgainstWinRate(w ? wu : bu);
			});
			break;
		}
	}

	public void RecvUserData (string cmd, int wu, int bu) {
		switch (cmd) {
		case "user_streak":
			SetUsersData((u, ud, w) => {
				u.streak = w ? wu : bu;
				ud.SetWinStreak(u.streak);
			});
			break;
		}
	}

	public void RecvUserData (string cmd, string wu, string bu) {
		switch (cmd) {
		case "user_summary":
			SetUsersData((u, ud, w) => {
				u.summary = w ? wu : bu;
			});
			break;
		case "user_id":
			isUserWhite = LoginInfo.Instance.id == wu;
			UIs.SetFrontWhite(isUserWhite);
			SetUsersData((u, ud, w) => {
				u.id = w ? wu : bu;
				(new HTTPWWW()).GetImage(WebServerEnvironment.API.UserIcon(u.id),delegate(Texture2D texture) {
					u.avatar = texture;
					ud.SetAvatar(texture);
				});
			});
			break;
		case "user_type":
			SetUsersData((u, ud, w) => {
				if (isUserWhite == w) {
					opponentType = GetOpponentType((w ? wu : bu));
				}
			});
			break;
		case "user_name":
			SetUsersData((u, ud, w) => {
				u.name = w ? wu : bu;
				ud.SetUserName(u.name);
			});
			break;
		case "connection_state":
			SetUsersData((u, ud, w) => {
				if (w != isUserWhite) {
					switch (w ? wu : bu) {
					case "reconnect":
						ud.ShowTmpConnectionState(GameController.ConnectionState.Good, 1);
						break;
					case "tmp_unbind":
						ud.ShowConnectionState(GameController.ConnectionState.Bad);
						break;
					}
				}
			});
			break;
		case "user_animation":
			SetUsersData((u, ud, w) => {
				u.animation = w ? wu : bu;
			});
			break;
		case "user_chat":
			SetUsersData((u, ud, w) => {
				if(w) {
					
				}
			});
			break;
		}
	}

	public void RecvNonce (string nonce) {
		Hashtable h = SingletonMonoBehaviour<SceneManager>.Instance.nowSceneInfo;
		if (!isNetworkGameEnded) {
			string r = WebServerEnvironment.App.Encrypt (nonce + LoginInfo.Instance.session);
			tcpip.Send (String.Format ("register {0} {3} {1} {2}", r, isNetworkGameStarted ? "reconnect" : "connect", WebServerEnvironment.App.BundleVersion (), h["game_mode"] as string), false);
		}
		if (isNetworkGameStarted) {
			tcpip.ResendAll ();
		}
	}

	public void RecvError (string reason) {
		if (reason == "no_reconnect_game") {
			DisconnectLose ();
		} else if (reason == "todaylimit") {
		}
	}

	public void AdColonyVideoPlay()  {
		SingletonMonoBehaviour<Adverse>.Instance.ShowAdColonyVideo(()=>{
			GoogleAnalyticsV3.getInstance().LogScreen("video_adcolony");
			CheckPremiumDate();
		}, () => {
			OfferWallShow();
		});
	}

	public void OfferWallShow()  {
		SingletonMonoBehaviour<Adverse>.Instance.ShowFreePassportAnnouncement();
		SceneManager.Instance.LoadNewScene(ChessSceneID.OpeningSceneID(SceneManager.Instance));
	}

	public void RecvAlert (JSONObject json) {
		if (!isNetworkGameStarted) {
			string reason = json.HasField("reason") ? json["reason"].str : string.Empty;
			if (json.HasField("yen")) {
				SingletonMonoBehaviour<Adverse>.Instance.SetYen((int)json["yen"].n);
			}
			if (reason == "game_limit") {
				UIs.waitingEffect.CancelWaiting();
				tapjoyShowed = true;
				GoogleAnalyticsV3.getInstance().LogScreen("gamelimit");
				SingletonMonoBehaviour<Adverse>.Instance.ShowVideoForHeavyUser(()=>{
					GoogleAnalyticsV3.getInstance().LogScreen("video_tapjoy");
					CheckPremiumDate();
				},() => {
					new Alert().Show(string.Empty, "You have reached the limit of today's possible match. Do you want to become a premium member?", new string[] { "shop", "close", "close" }, delegate(int i) {
						if (i == 0) {
							SceneManager.Instance.LoadNewScene(ChessSceneID.ShopSceneID(SceneManager.Instance));
						} else if(i == 1 || i == 2) {
							SingletonMonoBehaviour<Adverse>.Instance.ShowDirectVideoForLightUser(()=>{
								//動画視聴した
								GoogleAnalyticsV3.getInstance().LogScreen("video_tapjoy");
								CheckPremiumDate();
							}, ()=>{
								AdColonyVideoPlay();
							});
						}
					},"TapjoyForHeavyUserAlert");
				});
			} else {
				GeneralAlert.Show(json, null, null, new TapjoyToUnityURLNavigator(this));
			}
		} else if (isNetworkGameEnded) {
			alertJson = json;
		} else {
		}
	}
	public class TapjoyToUnityURLNavigator : ChessToUnityURLNavigator {
		TCPGameController gameController;
		public TapjoyToUnityURLNavigator (TCPGameController gameController){
			this.gameController = gameController;
		}
		protected override bool OverrideToUnityActionAndQuery (string action, Hashtable q)  {
			if(action == "top") {
				SingletonMonoBehaviour<Adverse>.Instance.ShowVideoForLightUser(()=>{
					gameController.CheckPremiumDate();
				},()=>{
					SceneManager.Instance.LoadNewScene(ChessSceneID.OpeningSceneID(SceneManager.Instance));
				});
				return true;
			}
			return base.OverrideToUnityActionAndQuery (action, q);
		}
	}

	private void CheckPremiumDate() {
		_CheckPremiumDate(0, ()=>{
			base.ClickResultPlay();
		},()=>{
			new Alert().Show("Error", "Network Timeout.", new string[] { "Back" }, (i) =>{
				SceneManager.Instance.LoadOldScene();
			});
		});
	}

	private void _CheckPremiumDate(int count, Action successCallback, Action failureCallback) {
		if(count > 20) {
			failureCallback();
			return;
		}
		(new HTTPWWW()).GetURL(WebServerEnvironment.API.PremiumDate(), www => {
			var limitted = false;
			if(String.IsNullOrEmpty(www.error)) {
				var j = new JSONObject(www.text);
				var p = DateTime.Parse(j["premium_date"].str, null, DateTimeStyles.RoundtripKind).ToUniversalTime();
				var te = (p - DateTime.UtcNow);
				limitted = te.TotalMilliseconds > 1;
			}
			if(limitted) {
				successCallback();
			} else {
				this.Delay(() => _CheckPremiumDate(count + 1, successCallback, failureCallback), 2);
			}
		});
	} 

	public void RecvCaissaPossession (int possession) {
		caissaPossession = possession;
		UIs.CaissaPosessionLabel.gameObject.SetActive(true);
		UIs.CaissaPosessionLabel.text = ("" + possession);
	}

	int score;
	public void RecvScore (int score, string score_type) {
		this.score = (game.whiteTurn ? 1 : -1) * score;
	}

	public void RecvCaissa (bool ok, string count_or_reason) {
		if (ok) {
			int.Parse(count_or_reason);
		} else {
			string reasonMessage = "";
			switch(count_or_reason) {
			case "resign":
				reasonMessage = "Due to the losing position, Caissa was unable to show the next move. (Caissa unused)";
				break;
			default:
				reasonMessage = "Due to server busy, Caissa was unable to show the next move . (Caissa unused)";
				break;
			}
			
			new Alert().Show("Caissa", reasonMessage, new string[] { "OK" });
			CaissaEnd (true);
			TimerStart (true);
		}
	}

	public void RecvCaissaAddUp (bool ok, string count_or_reason) {
	}

	public void RecvCaissaBestmove (string move, int remain_ply) {
		caissaDeposit--;
		if (isUserTurn && caissa) {
			UIs.scoreBar.SetCentipawn (score);
			CaissaMove (move, () => {});
		} else {
			Move (move);
		}
		if(remain_ply == 0 && !game.IsEnd()) {
			sendCaissaAgain = caissaDeposit > 0;
			if(!sendCaissaAgain){
				CaissaEnd(false);
			}
		}
	}

	public void RecvRegisterCancelOK() {
		SceneManager.Instance.LoadOldScene();
	}

	public void RecvMove (string move, float time) {
		Action move_ = () => {
			Move (move);
		};
		if(IsInitializeBoard) {
			move_();
		} else {
			beforeGameRecvActionQueue.Enqueue(move_);
		}
		if (time < 0f) {
			return;
		}
	}

	public void RecvPosition (string position) {
	}

	public void RecvTimes (float wtime, float btime, float[] times) {
	}

	public void RecvEffect (string id, string name, string category) {
		ChessBGM.PlayEffectVoice(GameBGM.SoundEffect(), id);
		UIs.ShowTactics (name, category);
	}

	public void RecvDrawOfferRequest () {
		if(caissa || game.Ply() < 1) {
			return;
		}
		UIs.ShowBottomObject (UIs.BottomDrawOffered);
		drawOffered = true;
	}

	public void RecvDrawOfferResponse (bool ok) {
		drawOffering = false;
		if(!ok) {
			UIs.SetDrawOfferingText("Declined");
		}
	}

	public void RecvGameID (string id) {
		this.game_id = id;
	}

	public void RecvGameState (string state) {
	}

	public void RecvGameStartTime (string startTime) {
		gameStartTime = startTime;
	}

	public void RecvGameStart () {
		if (isNetworkGameStarted) {
			throw new Exception ();
		}
		isNetworkGameStarted = true;
		this.CancelInvoke ("RecvRegisterCancelOK");
		StartCutIn ();
	}

	public void RecvGameEnd (string result, string reason) {
		foreach (UserData userData in UIs.userDatas) {
			userData.SetNewRatingText("Loading");
		}
		End (result, reason);
	}

	protected override void DidEnd () {
        isNetworkGameEnded = true;
        NoticeManager.Instance.SetState("game-end");
        Telop.Instance.SetChallengeHidden(false);
		WebServerEnvironment.TwitterFacebook.SetMessage(game_id, whiteUser, blackUser);
        base.DidEnd ();
		SingletonMonoBehaviour<Adverse>.Instance.GameEnd();
	}

	#endregion

	public override void ClickWaitingCancel() {
		WebServerEnvironment.GoogleAnalytics.D().TrackSession(true).TrackAppview("waiting_cancel");
		GoogleAnalyticsV3.getInstance().LogScreen("waiting_cancel");
		tcpip.Send ("register_cancel", true);
		GameBGM.SoundEffect ().PlayCancel ();
		UIs.waitingEffect.CancelWaiting ();
		this.Invoke ("RecvRegisterCancelOK", 10f);
	}
	
	public override void ClickCaissa () {
		if (caissaPossession > 0) {
			this.Invoke ("StopTimerByCaissaMove", CaissaLimitTime);
			UIs.ShowCaissaComment (false);
			base.ClickCaissa ();
		} else {
		}
	}

	public override void DoResign() {
		tcpip.Send ("lose resign", true);
		EndByWhiteResult (new Chess.Game.Result(!isUserWhite, WinLoseType.Resign));
	}
	
	public override void ClickDraw () {
		new Alert().Show("Draw", "Do you want to offer a draw?", new string[] { "Offer", "Cancel" }, delegate(int index) {
			if (index == 0) {
				DrawOffer ();
			} else {
				
			}
		});
	}

	private void DrawOffer ()  {
		UIs.ShowBottomObject (UIs.BottomDrawOffering);
		UIs.DrawOfferingLabel.text = "requesting";
		UIs.SetDrawOfferingText ("Make your next move!");
		tcpip.Send ("drawoffer_request", true);
		drawOffering = true;
	}
	
	public override void ClickResultPlay() {
		if (alertJson != null) {
			GeneralAlert.Show(alertJson, () => {
				ClickResultPlay();
			});
			alertJson = null;
			return;
		}
		base.ClickResultPlay();
		SingletonMonoBehaviour<Adverse>.Instance.GameNext();
	}

	public override void ClickResultRematch() {
		if (alertJson != null) {
			GeneralAlert.Show(alertJson, () => {
				ClickResultRematch();
			});
			alertJson = null;
			return;
		}
		base.ClickResultRematch();
		SingletonMonoBehaviour<Adverse>.Instance.GameNext();
	}
	
	public override void ClickResultTop() {
		if (alertJson != null) {
			GeneralAlert.Show(alertJson, () => {
				ClickResultTop();
			});
			alertJson = null;
			return;
		}
		base.ClickResultTop();
	}

	public override void PlayVoiceSound (Game.State state) {
		if (state.promoted || state.kingSideCasling || state.queenSideCasling || state.enpassant) {
		} else {
			base.PlayVoiceSound (state);
		}
	}

	public override void ClickDrawOfferAccept () {
		drawOffered = false;
		tcpip.Send ("drawoffer_response accept", true);
		TimerStop (true);
		EndByWhiteResult (new Game.Result(DrawType.DrawOffer));
		UIs.ShowBottomObject (null);
	}

	public override void ClickDrawOfferDeclined () {
		drawOffered = false;
		tcpip.Send ("drawoffer_response decline", true);
		UIs.ShowBottomObject (UIs.BottomNormal);
	}
	void validateCaissaUsed(int dummyCaissaUse) {
	    if (dummyCaissaUse == 0) {
	        UIs.EnableButton (UIs.CaissaButton, false);
	    }
	}
	int dummyCaissaAvailable = 0;
	protected override void CaissaStart() {
		UIs.EnableButton (UIs.DrawButton, false);
		UIs.EnableButton (UIs.ResignButton, false);
		base.CaissaStart ();
		ScoreBar bar = UIs.scoreBar;
		bar.SetReadyState ();
		bar.Show (true);
		tcpip.Send ("caissa", true);
		caissaDeposit = 3;
		SetCaissaCount (caissaDeposit);

		dummyCaissaAvailable = caissaPossession - 1;
	    validateCaissaUsed(dummyCaissaAvailable);
	}
	protected override void CaissaAddUp() {
		dummyCaissaAvailable--;
	    validateCaissaUsed(dummyCaissaAvailable);

		base.CaissaAddUp();
		caissaDeposit += 3;
		SetCaissaCount(caissaDeposit);
		if (caissaDeposit >= 97) {
			UIs.EnableButton(UIs.CaissaButton, false);
		}
	}

	private void UpdateTelop() {
		NoticeManager.Instance.GetTelop();
	}

	protected override void DidSetUIController () {
		StartWaiting();

		var h = SceneManager.Instance.nowSceneInfo;
		UpdateTelop();
        Telop.Instance.SetChallengeHidden(true);

		UIs.endCutinEffect.resultEffect.isTwitterButtonOn = true;
		UIs.endCutinEffect.resultEffect.isFacebookButtonOn = true;
		UIs.endCutinEffect.resultEffect.isMailButtonOn = true;
		UIs.endCutinEffect.resultEffect.isPlayNowButtonOn = !h.ContainsKey("friend") || (((bool)h["friend"])==false);
		UIs.endCutinEffect.resultEffect.isRematchButtonOn = h.ContainsKey("friend") && ((bool)h["friend"]);

		UIs.cutInCallbackAction = () => {
			InitializeGameBoard();
			while(beforeGameRecvActionQueue.Count > 0) {
				beforeGameRecvActionQueue.Dequeue().Invoke();
			}
		};

		tcpip.StartProcess ();
        NoticeManager.Instance.ResetChallengeStateByStartGame();
        NoticeManager.Instance.SetState("game");
        WebServerEnvironment.GoogleAnalytics.D().TrackSession(true).TrackAppview("tcpgame");
        GoogleAnalyticsV3.getInstance().LogScreen("tcpgame");
        SingletonMonoBehaviour<Adverse>.Instance.PlayGame();
	}

	protected override void WillStartGame() {
		base.WillStartGame ();
	}

	protected override void WillStartTurn() {
		base.WillStartTurn ();
		lastByoyomiSec = -1;
		
		int index = game.stateRecords.Count - (game.IsEnd() ? 2 : 1);
		
		if(index >= 0 && !isUserTurn) {
			float time = TimerGet(true);
			tcpip.Send("move " + game.stateRecords[index].OneRecord().ToLower() + " " + time.ToString(CultureInfo.InvariantCulture), true);
		}
		UIs.ShowCaissaComment (false);
		
		if(caissaPossession < 1) {
			UIs.caissaEffect.EnableCaissaButton(false);
		}
		
		if (isUserTurn && !caissa && caissaPossession > 0) {
			this.Invoke ("ShowCaissaComment", 20);
		} else {
			this.CancelInvoke ("ShowCaissaComment");
		}
		
		if (!drawOffered && !drawOffering) {
			UIs.ShowBottomObject (UIs.BottomNormal);
		}
		
		if (drawOffered && !isUserTurn) {
			UIs.ShowBottomObject (UIs.BottomNormal);
			drawOffered = false;
		}
		
		if (drawOffering) {
			if (isUserTurn) {
				UIs.ShowBottomObject (UIs.BottomNormal);
				drawOffering = false;
			} else {
				UIs.SetDrawOfferingText ("Now requesting...");
			}
		}
		if (caissa) {
			if (isUserTurn) {
				this.Invoke ("StopTimerByCaissaMove", CaissaLimitTime);
			} else {
				this.CancelInvoke ("StopTimerByCaissaMove");
			}
		}
		
		if (isUserTurn && !caissa && UIs.scoreBar.IsShow()) {
			UIs.scoreBar.Show (false);
		}
		
		if(sendCaissaAgain && isUserTurn) {
			tcpip.Send("caissa", true);
			sendCaissaAgain = false;
		}
	}

	void ShowCaissaComment () {
		UIs.ShowCaissaComment (true);
	}

	void StopTimerByCaissaMove () {
		TimerStop (true);
	}

	public void WillReconnect () {
		if (isNetworkGameEnded) {
			tcpip.StopProcess ();
		} else if (isNetworkGameStarted) {
			UIs.FrontSideUserData.ShowConnectionState(GameController.ConnectionState.Bad);
		}
	}

	public void DidReconnect () {
		UIs.FrontSideUserData.ShowTmpConnectionState(GameController.ConnectionState.Good, 1);
	}
	
	public void DidDisconnect () {
		if (isNetworkGameEnded) {
		
		}
	}
	
	public void DisconnectLose () {
		UIs.DismissRatings ();
		UIs.DismissWinRecord ();
		End (isUserWhite ? "black" : "white", "unbind");
	}
	
	public void DidFailFirstConnect () {
		if(isNetworkGameStarted)  {
			DisconnectLose();
		} else {
			ReconnectAlert ();
		}
	}

	private void ReconnectAlert () {
		(new Alert()).Show ("Network error", "Would you like to reconnect?",
		                    new string[]{ "Reconnect" , "Top" },
		                    delegate(int index) {
			if (index == 0) {
				SceneManager.Instance.LoadSameSceneWithNoStack();
			} else {
				SceneManager.Instance.LoadOldScene();
			}
		});
	}

	public override void Awake() {
		base.Awake();
		tcpip.Delegate = this;
		JSONObject env = WebServerEnvironment.App.EnvironmentJSONObject();
		tcpip.Initialize(env["tcpip_host"].str,(int) env["tcpip_port"].n);
	}

	void Update () {
		BackManager.sharedInstance.BackInUpdate(()=>{
		if(tapjoyShowed) {
			SceneManager.Instance.LoadOldScene();
		} else if (!isNetworkGameStarted) {
			ClickWaitingCancel();
		} else if (isNetworkGameEnded) {
			SceneManager.Instance.LoadOldScene();
		} else {
			ClickResign();
		}
			},null);
	}

	void OnDestroy() {
        Telop.Instance.SetChallengeHidden(false);
	}
}
