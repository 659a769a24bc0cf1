/*
 * Spectator controller for a game streamed over TCP/IP: DidReceiveLine hands each line to
 * ChessGameTCPIP.DidReceiveLineToDelegate, and the Recv methods of ChessGameTCPIPDelegate fill in
 * players, clocks, moves and score. Moves are animated on the board only while the viewer sits on
 * the latest page of a running game (IsLatestRunning); otherwise they are just recorded in game,
 * and OnPaging redraws any earlier state from stateRecords through RepaintAll. The board never
 * accepts moves, and resign, draw or cancel just leave the scene. Chat and comment popups share an
 * on/off setting kept in PlayerPrefs and a cooldown after each sent comment.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Chess;
using ExtensionsDelayAction;
using VelteVia;


public class WatchGameController : GameController, ChessGameTCPIPDelegate {

  [SerializeField] UILabel notationLabel;
  [SerializeField] UICamera camera;
  [SerializeField] Camera[] effectCameras;
  [SerializeField] ChessGameTCPIP tcpip;
  [SerializeField] Paging paging;
  [SerializeField] UIScrollView notationScrollView;
  [SerializeField] GameObject notationCell;

  /// <summary>
  /// Builds the chat popup's rows from the cached comment list in SetCells.
  /// </summary>
  CellManager cellManager = new CellManager();

  [SerializeField] CommentManager commentManager;

  [SerializeField] GameObject EnemyStreak;
  [SerializeField] GameObject EnemyStreakCaption;
  [SerializeField] GameObject SelfStreak;
  [SerializeField] GameObject SelfStreakCaption;
  [SerializeField] GameObject ShowChatButton;
  [SerializeField] UISprite ShowChatButtonBackgroundOn;
  [SerializeField] UISprite ShowChatButtonBackgroundOff;
  [SerializeField] GameObject ChatBoxButton;
  [SerializeField] UISprite ChatBoxButtonBackgroundOn;
  [SerializeField] UISprite ChatBoxButtonBackgroundOff;
  [SerializeField] UISprite ChatBoxButtonBackgroundDelay;
  List<string> chatText;
  [SerializeField] GameObject ChatPopupContent;
  [SerializeField] UIScrollView ChatScrollView;
  [SerializeField] UIGrid grid;
  /// <summary>
  /// Grid position captured in SetChatPopupContent and restored at the start of every SetCells, so
  /// a refilled list starts from the same place.
  /// </summary>
  Vector3 gridPosition;
  [SerializeField] GameObject ChatCell;
  [SerializeField] GameObject SNSPopupContent;
  [SerializeField] ScoreBar scoreBar;
  [SerializeField] UILabel audienceLabelNum;

  /// <summary>
  /// Set in DidEnd; once true, IsLatestRunning is false, so live updates stop, and DidDisconnect no
  /// longer retries.
  /// </summary>
  bool isEndGame;
  /// <summary>
  /// Lets RecvPosition accept only the first position per connection; DidDisconnect clears it so
  /// the position sent after a reconnect resets the board.
  /// </summary>
  bool isSetFirstPosition;
  /// <summary>
  /// True when the game state said "end" on arrival: the game is shown as a finished record with no
  /// running clocks.
  /// </summary>
  bool isEndOnStart;

  int audience;

  int score;

  Queue<Action> beforeGameRecvActionQueue = new Queue<Action>();
  /// <summary>
  /// Cached comment list, null until the first fetch in LoadChatContent succeeds.
  /// </summary>
  List<JSONObject> chatText_jsons;

  bool chatboxDelay; // true : 表示中
  bool chatboxEnable = true; // true : 表示可能 | false : 表示不可能
  int sysSettingChatFlag;  // 0 : 表示中 | 1 : 表示しない
  bool showChatFlag = true;  // true : 表示中 | false : 表示しない

  System.Action LoadOnClick;

  /// <summary>
  /// Does nothing, so a clock reaching zero does not end the game here; the end arrives through
  /// RecvGameEnd.
  /// </summary>
  protected override void Timeout(bool front)
  {
  }

  /// <summary>
  /// Stores and shows the time only while the viewer is on the latest page of a running game;
  /// otherwise the call is dropped entirely, so browsing history keeps the recorded times on
  /// screen.
  /// </summary>
  protected override void TimerSet(float sec, bool front)
  {
    if (IsLatestRunning())
    {
      if (front)
      {
        this.frontTime = sec;
      }
      else
      {
        this.backTime = sec;
      }
      this.userData(true).SetTimeSec((int)this.frontTime);
      this.userData(false).SetTimeSec((int)this.backTime);
    }
  }

  public void GoNext()
  {
    GameModeSwitcher.LoadReplay("0");
  }

  //////////////////

  public void RecvChat(string chat_side, string chat_message)
  {
    // Of the users passed to the lambda, only the one whose white flag matches chat_side ("w" or
    // "b") shows the message.
    this.SetUsersData((u, ud, w) => {
      if (chat_side == "w" && w)
      {
        ud.ShowChat(chat_message);
      }
      else if (chat_side == "b" && !w)
      {
        ud.ShowChat(chat_message);
      }
      
    });
  }

  public void RecvComment(string comment)
  {
    // Comments are dropped without sound when the viewer has chat turned off.
    if (showChatFlag) {
        GameBGM.SoundEffect().PlayOneShot("ChatSound");
        commentManager.ShowComment(comment);
    }
  }

  public void RecvAudience(int audience)
  {
    this.audience = audience;
    audienceLabelNum.text = "Audience: " + this.audience.ToString();
  }


  public void RecvUserData(string cmd, float wu, float bu)
  {
    switch (cmd)
    {
    case "user_add_time":
      // The stored frontTime or backTime is always increased, but the visible clock only while on
      // the latest page, so returning to the latest page still has the added time.
      this.SetUsersData((u, ud, w) => {
        // White users map to the front clock when white is shown in front, black users otherwise.
        var isSameSideTime = this.UIs.IsFrontWhite() == w;
        var sec = w ? wu : bu;
        if (sec > 0f)
        {
          if (this.IsLatestRunning())
          {
            ud.AddTime(sec);
          }
          if (isSameSideTime)
          {
            this.frontTime += sec;
          }
          else
          {
            this.backTime += sec;
          }
        }
      });
      break;
    case "user_time":
      // Cronometroが0になるのは終局の合図として取り扱われているので繰り下げない。センチ秒で誤魔化して表示して繰り上げる。
      wu = (int)wu + 0.99f;
      bu = (int)bu + 0.99f;
      // Converts the white and black times into front and back depending on which side is shown in
      // front.
      this.TimerSet(this.UIs.IsFrontWhite() ? wu : bu, true);
      this.TimerSet(this.UIs.IsFrontWhite() ? bu : wu, false);
      break;
    case "user_rating":
      this.SetUsersData((u, ud, w) => {
        // The rating is truncated to an int before display.
        u.rating = (int)(w ? wu : bu);
        ud.SetRating(u.rating);
      });
      break;
    case "user_record_against_opponent":
      break;
    default:
      break;
    }
  }
  public void RecvUserData(string cmd, int wu, int bu)
  {
    switch (cmd)
    {
    case "user_streak":
      this.SetUsersData((u, ud, w) => {
        u.streak = w ? wu : bu;
        ud.SetWinStreak(u.streak);
      });
      break;
    default:
      break;
    }
  }

  public void RecvUserData(string cmd, string wu, string bu)
  {
    switch (cmd)
    {
    case "user_id":
      // IDs are stored first; each avatar then arrives through its own asynchronous image request
      // and is applied whenever its callback runs.
      this.whiteUser.id = wu;
      this.blackUser.id = bu;
      this.SetUsersData((u, ud, w) => {
        var httpwww = new HTTPWWW();
        httpwww.GetImage(
          WebServerEnvironment.API.UserIcon(w ? wu : bu),
          (texture) => {
            u.avatar = texture;
            ud.SetAvatar(texture);
          });
      });
      break;
    case "user_type":
      break;
    case "user_name":
      this.SetUsersData((u, ud, w) => {
        u.name = w ? wu : bu;
        ud.SetUserName(u.name);
      });
      break;
    case "connection_state":
      this.SetUsersData((u, ud, w) => {
        // "reconnect" briefly shows a good state for one second, "tmp_unbind" shows a bad state
        // until changed, and any other value is ignored.
        switch (w ? wu : bu)
        {
        case "reconnect":
          ud.ShowTmpConnectionState(ConnectionState.Good, 1f);
          break;
        case "tmp_unbind":
          ud.ShowConnectionState(ConnectionState.Bad);
          break;
        }
      });
      break;
    case "user_animation":
      this.SetUsersData((u, ud, w) => {
        // Only stored here; RecvGameStart passes both values to the board effects, so they need to
        // arrive before the game start message.
        u.animation = w ? wu : bu;
      });
      break;
    default:
      break;
    }
  }

  public void RecvNonce(string nonce)
  {
    // Answers the nonce with a watch request made of the game ID, the nonce joined with the
    // session and encrypted, and the app's bundle version.
    tcpip.Send(string.Format("watch {0} {1} {2}",
                             gameModeSwitcher.GameID(),
                             WebServerEnvironment.App.Encrypt(nonce + LoginInfo.Instance.session),
                             WebServerEnvironment.App.BundleVersion()));
  }

  public void RecvError(string reason)
  {
  }

  public void RecvAlert(JSONObject json)
  {
    GeneralAlert.Show(json);
  }

  public void RecvEffect(string id, string name, string category)
  {
    // Tactic voices and captions are skipped while browsing history or after the end.
    if (!IsLatestRunning())
    {
      return;
    }
    ChessBGM.PlayEffectVoice(GameBGM.SoundEffect(), id);
    this.UIs.ShowTactics(name, category);
  }

  public void RecvRegisterCancelOK()
  {
  }

  public void RecvDrawOfferRequest()
  {
  }

  public void RecvDrawOfferResponse(bool ok)
  {
  }

  public void RecvCaissaBestmove(string move, int remain_ply)
  {
  }

  public void RecvCaissaPossession(int possession)
  {
  }

  public void RecvScore(int score, string score_type)
  {
    this.scoreBar.gameObject.SetActive(true);

    // E.g. a score of 50 becomes 50 when whiteTurn is true and -50 when it is false.
    this.score = ((game.whiteTurn ? 1 : -1) * score);
    // whiteTurn が反転しているときにスコアが飛んでくるので、ビットをひっくり返してやる
    
    this.scoreBar.SetCentipawn(this.score, true);
  }

  public void RecvCaissa(bool ok, string count_or_reason)
  {
  }

  public void RecvCaissaAddUp(bool ok, string count_or_reason)
  {
  }

  public void RecvGameID(string id)
  {
    this.game_id = id;
  }

  public void RecvGameState(string state)
  {
    // A game already over on arrival hides both streak displays, and only a "live" game gets the
    // chat buttons.
    isEndOnStart = (state == "end");
    if (isEndOnStart) {
      EnemyStreakCaption.SetActive(false);
      EnemyStreak.SetActive(false);
      SelfStreakCaption.SetActive(false);
      SelfStreak.SetActive(false);
    }
    ShowPopUpButton(state == "live");
  }

  public void RecvGameStartTime(string startTime)
  {
    this.gameStartTime = startTime;
  }

  public void RecvGameStart()
  {
    UIs.ShowGameBoard();
    // Uses the animation values stored by earlier "user_animation" messages.
    UIs.board.SetBoardEffect(this.whiteUser.animation, this.blackUser.animation);
    this.UIs.waitingEffect.gameObject.SetActive(false);
  }

  public void RecvPosition(string position)
  {
    // Later position messages on the same connection are ignored so they cannot reset a game in
    // progress.
    if (isSetFirstPosition)
    {
      return;
    }
    WebServerEnvironment.TwitterFacebook.SetMessage(game_id, this.whiteUser, this.blackUser);
    isSetFirstPosition = true;
    this.game.Reset(position);
    this.SetMaxPage();
    // A running game starts the clock of the side to move and jumps to the last page; a finished
    // game leaves the page where paging put it.
    if (!isEndOnStart)
    {
      this.TimerStart(this.isFrontTurn());
      paging.Last();
    }
    this.UIs.board.SetNumberCell();
  }

  public void RecvTimes(float wtime, float btime, float[] times)
  {
    this.game.whiteStartTime = wtime;
    this.game.blackStartTime = btime;
    // Each entry goes to the state record of the same index, so RecvPosition must have filled
    // stateRecords first; a longer times array would index past the records.
    for (var i = 0; i < times.Length; i++)
    {
      this.game.stateRecords[i].time = times[i];
    }
    // A finished game shows the starting times; a running game restarts the countdown for the side
    // to move.
    if (isEndOnStart)
    {
      RepaintTimes(0);
    }
    else
    {
      RepaintCountDown();
    }
  }
  
  public void RecvMove(string move, float time)
  {
    // On the latest page the move is animated, the page advanced with it and the countdown
    // restarted; otherwise it is only appended to the game so the viewer stays on the page being
    // browsed.
    if (this.IsLatestRunning())
    {
      game.GenerateMoves();
      this.Move(move);
      paging.page++;
      SetMaxPage();
      UpdateNotation(paging.page);
      this.RepaintCountDown();
    }
    else
    {
      this.game.Next(move, true);
    }
    this.SetMaxPage();
    // A time of zero or less leaves the last state's recorded time unchanged.
    if (time > 0f)
    {
      this.game.LastState.time = time;
    }
  }

  public void RecvGameEnd(string result, string reason)
  {
    // Ending first and then stopping both timers leaves both clocks frozen at their last shown
    // values.
    this.End(result, reason);
    this.TimerStop(false);
    this.TimerStop(true);
  }

  void SetMaxPage()
  {
    // One page per recorded state, with page 0 as the start position.
    paging.maxPage = game.stateRecords.Count;
  }

  protected override void DidEnd()
  {
    this.SetMaxPage();
    // Checked before isEndGame is set, because IsLatestRunning returns false once it is true; a
    // viewer on the latest page moves onto the end page while the notation stays on the last move.
    if (this.IsLatestRunning())
    {
      paging.page++;
      this.UpdateNotation(paging.page - 1);
    }
    this.isEndGame = true;

    var result = this.game.whiteResult;
    this.UIs.endCutinEffect.reasonEffect.Show(result.IsWin() ? result : result.Inverse(), () => {
    });
    // For a game that was already over on arrival the cut-in is shown and dismissed at once.
    if (isEndOnStart)
    {
      this.UIs.endCutinEffect.reasonEffect.Dismiss();
    }
  }

  //////////////////

  public void DidReceiveLine(string line)
  {
    ChessGameTCPIP.DidReceiveLineToDelegate(this, line);
  }

  public void SendComment(int id)
  {
    SendComment("" + id);
  }

  public void SendComment(string id)
  {
    this.tcpip.Send(string.Format("comment {0}", id));
  }

  public void ClickComment()
  {
    // Unity's int Range excludes the upper bound, so the id is 0, 1, 2 or 3.
    SendComment(UnityEngine.Random.Range(0, 4));
  }
  //////////////////

  public override void ClickUserAvatar(bool front)
  {
    GameUser u = this.User(front);
    new Alert().Show(
      u.name,
      u.Summary(),
      new string[]{ "Detail", "Cancel"},
      (i) => {
        // Detail opens the user page for the front or back user's ID; Cancel does nothing.
        if (i == 0)
        {
          SceneManager.Instance.LoadNewScene(
            ChessSceneID.MyPageSceneID(SceneManager.Instance), new object[]{ "user_id", front ? frontUser.id : backUser.id });
        }
    });
  }
  //////////////////

  public override void ClickWaitingCancel()
  {
    GameBGM.SoundEffect().PlayCancel();
    SceneManager.Instance.LoadOldScene();
  }

  /// <summary>
  /// A spectator has nothing to resign or offer, so these buttons leave the scene like cancel.
  /// </summary>
  public override void ClickResign()
  {
    GameBGM.SoundEffect().PlayCancel();
    SceneManager.Instance.LoadOldScene();
  }

  public override void ClickDraw()
  {
    GameBGM.SoundEffect().PlayCancel();
    SceneManager.Instance.LoadOldScene();
  }

  public override void PlayVoiceSound(Chess.Game.State state)
  {
    // Promotions, castling and en passant get no voice; every other move uses the base voice.
    if (state.promoted || state.kingSideCasling || state.queenSideCasling || state.enpassant)
    {
      return;
    }
    base.PlayVoiceSound(state);
  }

  protected override void DidSetUIController()
  {
    // Shows the waiting state and moves the UI and effect cameras before the connection is opened
    // with the host and port from the environment JSON; Initialize must run before StartProcess.
    this.StartWaiting();
    this.UIs.ShowWatchUIs();
    this.camera.transform.localPosition = new Vector3(0, 58f, 0);
    foreach (var c in this.effectCameras)
    {
      c.transform.localPosition = new Vector3(0, .58f, 0);
    }

    JSONObject environment_json = WebServerEnvironment.App.EnvironmentJSONObject();
    this.tcpip.Initialize(environment_json["tcpip_host"].str, (int)environment_json["tcpip_port"].n);
    this.tcpip.StartProcess();
    SingletonMonoBehaviour<NoticeManager>.Instance.SetState("watch");
    WebServerEnvironment.GoogleAnalytics.D().TrackSession(true).TrackAppview("watch");
    GoogleAnalyticsV3.getInstance().LogScreen("watch");
  }

  /// <summary>
  /// Both overloads refuse every move, so a spectator cannot move pieces.
  /// </summary>
  public override bool CanBoardMove(Coordinate from)
  {
    return false;
  }

  public override bool CanBoardMove(Coordinate from, Coordinate to)
  {
    return false;
  }

  //////////////////

  public void StartConnect()
  {
  }

  public void DidConnect()
  {
  }

  public void WillReconnect()
  {
  }

  public void DidReconnect()
  {
  }

  public void DidDisconnect()
  {
    // After a drop during a running game the first-position flag is cleared and the connection is
    // restarted after 2 seconds; Awake turns off the built-in reconnect settings, so the retry
    // starts here.
    if (!this.isEndGame)
    {
      this.isSetFirstPosition = false;
      this.Delay(() => {
          this.tcpip.StartProcess();
        }, 2f);
    }
  }

  public void DidFailFirstConnect()
  {
    // Reconnect reloads this scene without stacking it; Top returns to the previous scene.
    new Alert().Show(
      "Network error",
      "Would you like to reconnect?",
      new string[]{ "Reconnect", "Top" },
      (index) => {
        if (index == 0)
        {
          SceneManager.Instance.LoadSameSceneWithNoStack();
        }
        else
        {
          SceneManager.Instance.LoadOldScene();
        }
      });
  }


  //////////////////

  bool IsLatestRunning()
  {
    // Gate for every live update: true only while the game is running and the pager is on its
    // latest page.
    return (!isEndGame) && (paging.Latest());
  }

  /// <summary>
  /// Registers this controller as the delegate before any line can arrive and turns off the
  /// built-in reconnect settings.
  /// </summary>
  public override void Awake()
  {
    base.Awake();
    this.tcpip.Delegate = this;
    this.tcpip.ReconnectLimit = 0;
    tcpip.no_reconnect = true;
  }

  //////////////////

  void UpdateNotation(int index)
  {
    this.notationLabel.text = this.game.NotationFromIndex(index);
  }

  /// <summary>
  /// Rebuilds the whole view from the current page: page 0 is the start with no state, and page p
  /// shows the state after stateRecords[p - 1].
  /// </summary>
  public void RepaintAll()
  {
    var page = paging.page;
    this.UIs.board.DismissBoardEffect(BoardEffect.Type.LastHand);
    var state = page > 0 ? this.game.stateRecords[page - 1] : null;
    // A record with whiteResult set is the end record.
    var isEnd = state != null && state.whiteResult != null;
    var position = this.game.GetPosition(page);
    this.UIs.board.ResetGamePosition(position);

    this.UIs.GetPieceCounts[0].Reset(position.lostPieces(!UIs.IsFrontWhite()));
    this.UIs.GetPieceCounts[1].Reset(position.lostPieces(UIs.IsFrontWhite()));

    // On an end page the notation stays on the previous index, the last move.
    var notationIndex = isEnd ? page - 1 : page;
    UpdateNotation(notationIndex);
    this.DismissNotationCells();

    UIs.FrontSideUserData.ShowWinLoseSprite(isEnd);
    UIs.BackSideUserData.ShowWinLoseSprite(isEnd);
    if (isEnd)
    {
      this.UIs.endCutinEffect.reasonEffect.Show();
      // 0 for a draw, 1 when the front side won, -1 otherwise; e.g. black in front and white
      // winning gives IsWin true against IsFrontWhite false, so -1 for front and 1 for back.
      int isSelfWin = state.whiteResult.IsDraw() ? 0 : ((state.whiteResult.IsWin() == UIs.IsFrontWhite()) ? 1 : -1);
      UIs.FrontSideUserData.SetWinLoseSprite(isSelfWin);
      UIs.BackSideUserData.SetWinLoseSprite(-1 * isSelfWin);
    }
    else
    {
      this.UIs.endCutinEffect.reasonEffect.Dismiss();
    }

    this.RepaintTimes(page);

    // The start and end pages show no turn effect, and a past page shows none either; only the
    // latest page of a running game highlights a side.
    if (state == null || state.whiteResult != null)
    {
      this.UIs.InactiveTurnEffects();
      UIs.FrontSideUserData.Restrain(false);
      UIs.BackSideUserData.Restrain(false);
    }
    else
    {
      if (IsLatestRunning())
      {
        // nowTurn is true when the front side made the recorded move, so passing !nowTurn
        // highlights the other side, the one to move.
        var nowTurn = UIs.IsFrontWhite() == state.white;
        this.UIs.ActiveTurnEffect(!nowTurn);
      }
      else
      {
        var nowTurn = UIs.IsFrontWhite() == state.white;
        UIs.FrontSideUserData.Restrain(false);
        UIs.BackSideUserData.Restrain(false);
        this.UIs.InactiveTurnEffects();
      }
    }

    UIs.FrontSideUserData.ShowArrow (this.IsLatestRunning ());
    UIs.BackSideUserData.ShowArrow (this.IsLatestRunning ());

    if (page == 0)
    {
      return;
    }

    // On an end page the end record has no move, so the highlight steps back one more; e.g. page
    // 41 ending the game highlights stateRecords[39].
    var lastMoveIndex = isEnd ? page - 2 : page - 1;
    UIs.board.ShowBoardEffect(BoardEffect.Type.LastHand, game.stateRecords[lastMoveIndex].to);
  }

  void RepaintTimes(int page)
  {
    // times[0] is treated as white's and times[1] as black's, then mapped to front and back.
    var times = game.GetTimes(page);
    var frontTime = (int)(UIs.IsFrontWhite() ? times[0] : times[1]);
    var backTime = (int)(UIs.IsFrontWhite() ? times[1] : times[0]);
    UIs.FrontSideUserData.SetTimeSec(frontTime);
    UIs.BackSideUserData.SetTimeSec(backTime);
  }

  //////////////////

  public void OnPaging(int page, bool onStart)
  {
    if (onStart)
    {
      return;
    }
    RepaintAll();
  }

  //////////////////

  void RepaintCountDown()
  {
    // Stops both clocks, then, if the game is not over, restarts only the clock of the side that
    // did not make the last move.
    TimerStop(true);
    TimerStop(false);
    if (!game.IsEnd())
    {
      var nowTurn = UIs.IsFrontWhite() == game.LastState.white;
      TimerStart(!nowTurn);
      UIs.ActiveTurnEffect(!nowTurn);
      UIs.FrontSideUserData.ShowArrow (true);
      UIs.BackSideUserData.ShowArrow (true);
    }
  }

  ///////////////////

  public void ClickInverse()
  {
    // The front and back clocks swap with the sides, so the stored times are swapped before the
    // countdown restarts and the view is redrawn.
    this.UIs.Inverse();
    UIs.board.SetNumberCell();
    var tmp = this.frontTime;
    this.frontTime = this.backTime;
    this.backTime = tmp;
    this.RepaintCountDown();
    this.RepaintAll();
  }

  public void ClickNotation()
  {
    if (this.notationScrollView.gameObject.activeSelf)
    {
      this.DismissNotationCells();
    }
    else
    {
      this.ShowNotationCells();
    }
  }

  /// <summary>
  /// Mode 0 turns chat, the chat box and the audience label on, mode 1 turns them off, and any
  /// other value keeps the current flags; the mode is saved to PlayerPrefs every time.
  /// </summary>
  void SetButtonEnable(int ShowChatMode)
  {
    switch(ShowChatMode)
    {
      case 0:
        // 表示する
        showChatFlag = true;
        chatboxEnable = true;
        audienceLabelNum.gameObject.SetActive (true);
        break;
      case 1:
        // 表示しない
        showChatFlag = false;
        chatboxEnable = false;
        audienceLabelNum.gameObject.SetActive (false);
        break;
      default:
        break;
    }

    if (showChatFlag)
    {
      ShowChatButtonBackgroundOn.gameObject.SetActive (true);
      ShowChatButtonBackgroundOff.gameObject.SetActive (false);
    }
    else
    {
      ShowChatButtonBackgroundOn.gameObject.SetActive (false);
      ShowChatButtonBackgroundOff.gameObject.SetActive (true);
    }

    if (chatboxEnable)
    {
      ChatBoxButtonBackgroundOn.gameObject.SetActive (true);
      ChatBoxButtonBackgroundOff.gameObject.SetActive (false);
    }
    else
    {
      ChatBoxButtonBackgroundOn.gameObject.SetActive (false);
      ChatBoxButtonBackgroundOff.gameObject.SetActive (true);
    }

    // sysSettingChatFlagからShowChatModeを反映
    PlayerPrefs.SetInt ("sysSettingChatFlag", ShowChatMode);
    PlayerPrefs.Save ();
  }

  /// <summary>
  /// A live game applies the saved setting, defaulting to 0 (shown); any other state hides both
  /// chat buttons and the audience label.
  /// </summary>
  public void ShowPopUpButton(bool onLiveFlag)
  {
    if (onLiveFlag)
    {
      // ライブ対戦中
      sysSettingChatFlag = PlayerPrefs.GetInt ("sysSettingChatFlag", 0);
      SetButtonEnable (sysSettingChatFlag);
    }
    else
    {
      // 終局中・観戦中
      ShowChatButton.SetActive(false);
      ChatBoxButton.SetActive(false);
      audienceLabelNum.gameObject.SetActive(false);
    }
  }

  public void ShowChatClick()
  {
    GameBGM.SoundEffect().PlayOK();
    // Closes any open popup and flips the setting by passing the opposite mode.
    ClosePopUp ();

    // showChatFlagの反転処理
    if (showChatFlag)
    {
      SetButtonEnable (1); 
    }
    else 
    {
      SetButtonEnable (0);
    }
  }

  public void ChatPopupClick()
  {
    // Opens only when no cooldown is running and chat is enabled.
    if( (!chatboxDelay) & chatboxEnable )
    {
      // まだポップアップ表示されてない場合のみ
      GameBGM.SoundEffect().PlayOK();
      ClosePopUp ();
      ChatPopupContent.SetActive (true);
      LoadChatContent (SetChatPopupContent);
    }
  }

  /// <summary>
  /// Swaps the chat box button to its delay look and starts the coroutine that ends the cooldown.
  /// </summary>
  public void ReEnableChatPopUp(int seconds)
  {
    // 起動の見た目を変更
    ChatBoxButtonBackgroundOn.gameObject.SetActive (false);
    ChatBoxButtonBackgroundOff.gameObject.SetActive (false);
    ChatBoxButtonBackgroundDelay.gameObject.SetActive (true);

    StartCoroutine (DelayEnable(seconds));
  }

  /// <summary>
  /// After the wait, clears the cooldown and reapplies the saved setting, which restores the on or
  /// off button look.
  /// </summary>
  IEnumerator DelayEnable(int seconds)
  {
    // 引数で受け取った秒で処理遅延
    yield return new WaitForSeconds(seconds);  

    chatboxDelay = false;

    // 起動の見た目を変更
    ChatBoxButtonBackgroundDelay.gameObject.SetActive (false);

    // sysSettingChatFlagからShowChatModeを反映
    sysSettingChatFlag = PlayerPrefs.GetInt ("sysSettingChatFlag", 0);
    SetButtonEnable (sysSettingChatFlag);
  }

  public void SNSPoupClick()
  {
    GameBGM.SoundEffect().PlayOK();
    ClosePopUp ();
    SNSPopupContent.SetActive (true);
  }

  public void ClosePopUp()
  {
    ChatPopupContent.SetActive (false);
    SNSPopupContent.SetActive (false);
  }

  /// <summary>
  /// Fetches the comment list once and caches it; later calls run successAction at once without a
  /// request.
  /// </summary>
  public void LoadChatContent(Action successAction)
  {
    if (chatText_jsons == null)
    {
      var httpwww = new HTTPWWW();
      httpwww.SimpleJSONGetURL(WebServerEnvironment.API.Comments(),
        (json) => {
          List<JSONObject> tmpJsonList = new List<JSONObject>();
          foreach (var j in json["comments"].list) 
          {
            tmpJsonList.Add(j);
          }
          chatText_jsons = tmpJsonList;
          successAction();
        });
    }
    else
    {
      successAction();
    }
  }

  /// <summary>
  /// Sets up the cell manager with the chat cell prefab and scroll view and records the grid
  /// position before filling the rows.
  /// </summary>
  void SetChatPopupContent()
  {
    cellManager.SetCellPrefab (this.ChatCell);
    cellManager.SetScrollView (ChatScrollView, true, true);

    this.gridPosition = grid.transform.localPosition;

    if (chatText_jsons == null) 
    {
      LoadOnClick = () =>
      {
        SetCells(chatText_jsons);
      };
    }
    else
    {
      SetCells(chatText_jsons);
    }
  }

  public void SetCells(List<JSONObject> jsonList)
  {
    grid.transform.localPosition = this.gridPosition;
    // Clicking a row sends that comment's id, closes the popup and starts a 5-second cooldown
    // before the chat box can open again.
    Action<GameObject, JSONObject> setAction = (go, json) =>
    {
      var cell = go.GetComponent<ChatCell>();
      cell.SetData(json);
      cell.chatText.text = json["text"].str;
      cell.ClickOnLabel = () => 
      {
        SendComment (cell.id);
        ClosePopUp ();
        chatboxDelay = true;
        ReEnableChatPopUp(5);  // 秒数を引数で入れる
      };
    };
    cellManager.SetJSONList(jsonList.ToArray(), setAction);
    cellManager.LoadData (false);
  }

  //////////////////

  void ShowNotationCells()
  {
    this.notationScrollView.gameObject.SetActive(true);
    // Shows at least 30 rows; row 0 reads "start" and jumps to page 0, row i jumps to page i*2-1
    // (row 3 to page 5), and rows past NotationLimit are blank and do nothing.
    NGUIUtility.ResetScrollView(
      this.notationScrollView,
      Mathf.Max(this.game.NotationLimit() + 1, 30),
      (i) => {
        var go = GameObject.Instantiate(this.notationCell);
        if (this.game.NotationLimit() >= i)
        {
          go.GetComponent<UIButtonAction>().action = () => {
            this.paging.page = i == 0 ? 0 : i * 2 - 1;
            this.RepaintAll();
          };
          go.GetComponentInChildren<UILabel>().text = i == 0 ? "start" : this.game.Notation(i);
        }
        else
        {
          go.GetComponent<UIButtonAction>().action = () => {
          };
          go.GetComponentInChildren<UILabel>().text = string.Empty;
        }
        return go;
      });
  }

  void DismissNotationCells()
  {
    this.notationScrollView.gameObject.SetActive(false);
  }

  void Update()
  {
    // The back action plays the cancel sound and leaves the scene, like the cancel buttons.
    BackManager.sharedInstance.BackInUpdate(() => {
      GameBGM.SoundEffect().PlayCancel();
      SceneManager.Instance.LoadOldScene();
    }, null);
  }
}
