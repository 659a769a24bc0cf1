/*
 * Links the chess Game model to a GameUIController for one match, and keeps a GameUser record for
 * each colour. Initialize must run first, because nearly every member goes through UIs; it
 * prepares the UI, builds the board and starts the first turn. Board callbacks, server moves and
 * promotion choices all pass through AfterMoveProcess. That method applies the move, plays sounds
 * and effects, switches turns and detects the end. Two side clocks count down via InvokeRepeating,
 * and the end is reported once through the abstract DidEnd. "Front" and "back" are screen sides,
 * mapped to white or black through UIs.IsFrontWhite. Most click handlers are empty virtual hooks
 * for subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Chess;
using SpicyPixel.Threading;
using ExtensionsDelayAction;
using IxvorioGameModules;
using VelteVia;

public class GameUser
{
    public Texture avatar { get; set; }
    public string id{ get; set; }
    public string name{ get; set; }
    public float rating{ get; set; }
    public int total_win{ get; set; }
    public int total_lose{ get; set; }
    public int against_win{ get; set; }
    public int against_lose{ get; set; }
    public int streak{ get; set; }
    public float time{ get; set; }
    public string connection_state{ get; set; }
    public string animation{ get; set; }
    public string summary{ private get; set; }

    /// <summary>
    /// With no summary set, returns "rating" followed by the number, so a rating of 1500 gives
    /// "rating1500".
    /// </summary>
    public string Summary()
    {
        if(string.IsNullOrEmpty(summary)) {
            return "rating" + rating;
        }
        return summary;
    }
}

public abstract class GameController : ConcurrentBehaviour, BoardEventDelegate
, GameUIControllerDelegate {

    public enum ConnectionState {

        Good,
        Bad,
        Thinking,
        Delay
    }

    /// <summary>
    /// Ordered from best to worst outcome for the player.
    /// </summary>
    public enum ResultType {

        WinGreat,
        Win,
        DrawWin,
        Draw,
        DrawLose,
        Lose,
        LoseGreat,
    }

    public enum OpponentType {

        Hard,
        Normal,
        Easy
    }

    protected Game game = new Game();
    protected OpponentType opponentType = OpponentType.Normal;

    /// <summary>
    /// Accepts only the exact lower-case names; any other string throws.
    /// </summary>
    public static OpponentType GetOpponentType(string type) {
        
        switch(type) {
        case "hard":
            return OpponentType.Hard;
        case "normal":
            return OpponentType.Normal;
        case "easy":
            return OpponentType.Easy;
        default:
            throw new Exception();
        }
    }

    protected GameUIController UIs;

    /// <summary>
    /// Front and back swap between whiteUser and blackUser depending on which colour the UI shows
    /// in front.
    /// </summary>
    protected GameUser frontUser { get { return UIs.IsFrontWhite() ? whiteUser : blackUser; } }
    protected GameUser backUser { get { return !UIs.IsFrontWhite() ? whiteUser : blackUser; } }

    protected GameUser User(bool front) {
        return front ? frontUser : backUser;
    }

    private bool ShowResignAlert = false;

    private bool isEndShow = false;

    private int lastPositionEffectID = -1;
    public string gameStartTime = string.Empty;
    public string game_id = string.Empty;
    private Game.State lastGameState;
    /// <summary>
    /// Seconds between clock ticks, used as both the first delay and the repeat interval in
    /// TimerStart.
    /// </summary>
    protected float timerInvokeSpan = 0.2f;
    public GameModeSwitcher gameModeSwitcher;
    /// <summary>
    /// Board effect id of the pending-promotion marker, or -1 when there is none;
    /// ShowPieceMoveEffect erases it on the next move.
    /// </summary>
    protected int willPromoteEffectId = -1;

    protected int caissaEffectId = -1;

    protected abstract void DidEnd();

    /// <summary>
    /// Remaining seconds for each screen side, kept as floats and written only through TimerSet.
    /// </summary>
    public float frontTime;
    public float backTime;

    protected GameUser whiteUser = new GameUser();
    protected GameUser blackUser = new GameUser();

    protected float lastCountRealTimeSinceStartup;

    protected bool isFrontCounting = false;
    protected bool canInteractionBoard = false;

    protected bool IsInitializeBoard = false;

    protected bool isFrontTurn() {
        // It is front's turn when the front colour matches the side to move.
        return UIs.IsFrontWhite() == game.whiteTurn;
    }

    private UserData turnUserData() {
        return userData(isFrontTurn());
    }

    protected UserData userData(bool front) {
        return front ? UIs.FrontSideUserData : UIs.BackSideUserData;
    }

    /// <summary>
    /// Calls the action twice, first for white and then for black, passing each one's panel and
    /// true only for white.
    /// </summary>
    protected void SetUsersData(Action<GameUser, UserData, bool> setDataAction) {
        setDataAction(whiteUser, userData(UIs.IsFrontWhite()), true);
        setDataAction(blackUser, userData(!UIs.IsFrontWhite()), false);
    }

    private DateTime current_time;
    protected bool caissa = false;

    protected virtual void TimerSet(float sec, bool front) {
        // The panel shows whole seconds by truncation, so 59.8 displays as 59, while the float
        // keeps the fraction.
        userData(front).SetTimeSec((int)sec);

        if(front) {
            frontTime = sec;
        } else {
            backTime = sec;
        }
    }

    protected void TimerSet(float sec) {
        TimerSet(sec, isFrontTurn());
    }

    protected float TimerGet(bool front) {
        return front ? frontTime : backTime;
    }

    protected float TimerGet() {
        return TimerGet(isFrontTurn());
    }

    private string TimerCountName(bool front) {
        return "Timer" + (front ? "Front" : "Back") + "Counting";
    }

    protected void TimerStart(bool front) {
        // InvokeRepeating looks up methods by name, so the names built by TimerCountName must stay
        // equal to TimerFrontCounting and TimerBackCounting.
        InvokeRepeating(TimerCountName(front), timerInvokeSpan, timerInvokeSpan);
        lastCountRealTimeSinceStartup = Time.realtimeSinceStartup;
    }

    private void TimerFrontCounting() {
        TimerCounting(true);
    }

    private void TimerBackCounting() {
        TimerCounting(false);
    }

    private void TimerCounting(bool front)
    {
        // Before the first tick, current_time holds its default value, which is earlier than
        // today. It is seeded with the current time so the first elapsed value is near zero, and
        // the same reset happens when the stored time is from an earlier day.
        if(current_time < DateTime.Today) {
            current_time = DateTime.Now;
        }

        float diff = (float)(DateTime.Now - current_time).TotalSeconds;
        // Subtracts wall-clock time since the last tick and clamps at zero, so 10.0 left with 0.2
        // s elapsed becomes 9.8.
        float sec = Mathf.Max(TimerGet(front) - diff, 0);

        TimerSet(sec, front);

        //0.5秒おきにパカパカさせる。
        bool separatorVisible = (int)(TimerGet() * 10) % 5 == 0;
        // The blink check reads the clock of the side to move: 9.5 gives 95 % 5 == 0 and shows
        // ":", while 9.8 gives 98 % 5 == 3 and shows a blank.
        turnUserData().TimeSeparator = separatorVisible ? ":" : " ";

        lastCountRealTimeSinceStartup = Time.realtimeSinceStartup;

        // The clamp makes an exact zero reachable, and the repeating invoke stops before the
        // Timeout hook runs.
        if(sec == 0)  {
            TimerStop(front); Timeout(front);
        }

        current_time = DateTime.Now;
    }

    protected void TimerStop(bool front) {
        CancelInvoke(TimerCountName(front));
    }

    protected void TimerAllStop() {
        foreach(bool front in new[] {true, false}) {
            TimerStop(front);
        }
    }

    protected virtual void Timeout(bool front) {
    }

    public virtual void ClickUserAvatar(bool front) {
    }

    protected void ShowResult(Game.Result result, ResultType resultType)
    {
        SingletonMonoBehaviour<GameBGM>.Instance.StopMusic();
        UIs.ShowResult(result, resultType, opponentType, () => { });
    }

    public Game.Result result(bool white) {

        // Only valid after the game has ended; black's result is the inverse of white's.
        if(!game.IsEnd()) {
            throw new Exception();
        }

        return white ? game.whiteResult : game.whiteResult.Inverse();
    }

    public ResultType resultType(bool white) {

        return resultType(result(white), opponentType);
    }

    public static ResultType resultType(Game.Result result, OpponentType opponentType) {

        // A win counts as great only against Hard, and a draw rates as DrawLose against Easy and
        // DrawWin against Hard. Every loss maps to Lose, so this mapping never returns LoseGreat.
        if(result.IsWin()) {
            return opponentType == OpponentType.Hard ? ResultType.WinGreat : ResultType.Win;
        } else if(result.IsLose()) {
            return ResultType.Lose;
        } else if(result.IsDraw()) {

            switch(opponentType) {
            case OpponentType.Easy:
                return ResultType.DrawLose;
            case OpponentType.Normal:
                return ResultType.Draw;
            case OpponentType.Hard:
                return ResultType.DrawWin;
            default:
                throw new Exception();
            }
        } else {
            throw new Exception();
        }
    }

    #region promote
    public virtual void ClickPromotionQueen() {
        Promote(Chess.Piece.Type.Queen);
    }

    public virtual void ClickPromotionRook() {
        Promote(Chess.Piece.Type.Rook);
    }

    public virtual void ClickPromotionBishop() {
        Promote(Chess.Piece.Type.Bishop);
    }

    public virtual void ClickPromotionKnight() {
        Promote(Chess.Piece.Type.Knight);
    }


    public virtual void ClickCaissa()
    {
    }

    #endregion promote

    #region button_events
    public virtual void ClickResign()
    {
        // The flag blocks a second alert while one is open. Both buttons clear it in the callback,
        // and only index 0 resigns.
        if(ShowResignAlert) {
            return;
        }

        //One times
        ShowResignAlert = true;

        new Alert().Show("Resign", "Are you sure you want to resign?", new[] { "Resign", "Cancel" }, (index) => {

            if(index == 0) {
                DoResign();
            }

            ShowResignAlert = false;
        });
    }

    public virtual void DoResign() {

    }

    public virtual void ClickDraw() {
    }

    #region drawoffer
    public virtual void ClickDrawOfferAccept() {
    }

    public virtual void ClickDrawOfferDeclined() {
    }

    #endregion drawoffer

    #region result_panel

    public virtual void ClickResultPlay()
    {
        GameBGM.SoundEffect().PlayOK();
        SingletonMonoBehaviour<SceneManager>.Instance.LoadSameSceneWithNoStack();
    }

    public virtual void ClickResultRematch()
    {
        GameBGM.SoundEffect().PlayOK();
        VelteVia.SingletonMonoBehaviour<NoticeManager>.Instance.RematchRequest();
    }

    public virtual void ClickResultTop()
    {
        GameBGM.SoundEffect().PlayCancel();
        SingletonMonoBehaviour<SceneManager>.Instance.LoadNewScene(ChessSceneID.OpeningSceneID(SingletonMonoBehaviour<SceneManager>.Instance));
    }

    public virtual void ClickResultTwitter() {
        SingletonMonoBehaviour<TwitterPlugin>.Instance.PresentTweetView(WebServerEnvironment.TwitterFacebook.message, WebServerEnvironment.TwitterFacebook.url);
    }

    public virtual void ClickResultFacebook() {
    }

    #endregion result_panel

    #region waiting_panel

    public virtual void ClickWaitingCancel()
    {
        GameBGM.SoundEffect().PlayCancel();
        SingletonMonoBehaviour<SceneManager>.Instance.LoadOldScene();
    }

    #endregion waiting_panel

    #endregion button_events

    #region game_board_event_delegate
    public void DidBoardCancelSelect() {
        UIs.board.DismissBoardEffect(BoardEffect.Type.CanMove);
    }

    public void DidBoardSelect(Coordinate co) {
        
        // Highlights every legal target of the selected square; DidBoardMove and
        // DidBoardCancelSelect clear those highlights.
        foreach(Coordinate c in game.CanToMoves(co)) {
            UIs.board.ShowBoardEffect(BoardEffect.Type.CanMove, c);
        }
    }

    public void DidBoardMove(Coordinate from, Coordinate to, bool manual) {

        UIs.board.DismissBoardEffect(BoardEffect.Type.CanMove);
        AfterMoveProcess(from, to);
    }

    public virtual bool CanBoardMove(Coordinate from) {
        // A move needs both legality and canInteractionBoard, which is cleared while a server move
        // or a promotion choice is in progress.
        return game.CanMove(from) && canInteractionBoard;
    }

    public virtual bool CanBoardMove(Coordinate from, Coordinate to) {
        return game.CanMove(from, to) && canInteractionBoard;
    }

    #endregion game_board_event_delegate

    protected virtual void WillStartGame() {

        UIs.board.SetNumberCell();
        UIs.board.SetBoardEffect(whiteUser.animation, blackUser.animation);
    }

    protected virtual void WillStartTurn() {

        if(!caissa) {
            PlayCurrentGameBGM();
        }

        canInteractionBoard = true;

        // Stops the clock of the side that just moved before the mover's clock starts, so only one
        // side counts at a time.
        TimerStop(!isFrontTurn());

        bool frontTurn = UIs.IsFrontWhite() == game.whiteTurn;

        UIs.ActiveTurnEffect(frontTurn);

        // Restrains the idle side's panel and leaves the panel of the side to move free.
        UIs.FrontSideUserData.Restrain(!frontTurn);
        UIs.BackSideUserData.Restrain(frontTurn);

        TimerStart(isFrontTurn());

        // Background changes are skipped while caissa is set, as is the music at the start of the
        // turn.
        if(!caissa) {
            UIs.bg.ResetNormal();
            UIs.bg.EnableNormalEmit(isFrontTurn(), true);
            UIs.bg.EnableNormalEmit(!isFrontTurn(), false);
        }
    }

    protected void EndByWhiteResult(Game.Result result) {

        // If game.End throws InvalidOperationException, EndProcess is skipped and the exception is
        // swallowed.
        try {
            game.End(result);
            EndProcess();
        } catch(InvalidOperationException) {
        }
    }

    protected void End(string result, string reason) {

        // Converts the server's result and reason strings into a result seen from white's side.
        EndByWhiteResult(Game.Result.GetResult(result, reason, true));
    }

    private void EndProcess() {

        // Clocks and panel restraints are reset on every call, but isEndShow lets DidEnd run only
        // once.
        TimerAllStop();

        userData(false).Restrain(false);
        userData(true).Restrain(false);

        if(!game.IsEnd()) {
            throw new InvalidOperationException();
        }

        if(!isEndShow) {
            DidEnd();
        }

        isEndShow = true;
    }

    public void Initialize(GameUIController uiController)
    {
        // Every later step depends on UIs, so it is assigned first. The method finishes through
        // DidSetUIController, which by default shows the board and starts the first turn.
        UIs = uiController;
        UIs.board.ReorderGamePosition();

        UIs.InactiveTurnEffects();
        UIs.DisableGameBoard();
        UIs.ShowBottomObject(UIs.BottomNormal);

        UIs.scoreBar.Show(false);
        UIs.FrontSideUserData.DismissConnectionState();
        UIs.BackSideUserData.DismissConnectionState();

        UIs.caissaEffect.visibleCaissaCallback = () => {
        };

        foreach(PieceCountData countData in UIs.GetPieceCounts) {
            countData.Reset();
        }

        UIs.ShowGameUIs();

        DidSetUIController();
    }

    protected virtual void DidSetUIController() {

        UIs.DismissRatings();

        UIs.ShowGameBoard();

        InitializeGameBoard();
    }

    #region game_move

    /// <summary>
    /// Call from other server
    /// </summary>
    public void Move(Coordinate from, Coordinate to, Chess.Piece.Type type = Chess.Piece.Type.Blank) {//=============サーバーから移動コマンドを受けた時に呼ばれる。
        
        // For a move received from the server, input is locked and the board animates the piece
        // before the shared processing, which unlocks input again in WillStartTurn.
        canInteractionBoard = false;
        UIs.board.Move(from, to, false, false);
        AfterMoveProcess(from, to, type);
    }

    public void Move(string oneMove) {

        // Only 4 characters (from and to squares, such as "e2e4") or 5 characters (with a trailing
        // promotion piece letter read by Chess.Piece.GetPiece) are accepted; any other length
        // throws.
        if(oneMove.Length != 4 && oneMove.Length != 5) {
            throw new Exception ();
        }
        Coordinate[] fromto = Coordinate.FromTo(oneMove.Substring(0, 4));

        if(oneMove.Length == 5) {
            this.Move(fromto[0], fromto[1], Chess.Piece.GetPiece(oneMove.Substring(4, 1)).type);
        } else {
            this.Move(fromto[0], fromto[1]);
        }
    }

    public void AfterMoveProcess(Coordinate from, Coordinate to, Chess.Piece.Type type = Chess.Piece.Type.Blank) {

        // The state is kept in lastGameState so that Promote can replay the same from and to
        // squares with the chosen piece.
        Game.State state = game.state(from, to, type);
        lastGameState = state;

        //Promotion
        if(state.willPromote) {

            UIs.selectPromotionEffect.Visible();
            UIs.selectPromotionEffect.SetColor(game.whiteTurn);
            canInteractionBoard = false;
        } else { // 普通の移動
            //移動後の処理
            game.Next(from, to, type, true);//go
            game.GenerateMoves();
        }

        // After game.Next the side to move has flipped, so the destination piece no longer matches
        // whiteTurn and the capture is removed. While a promotion is pending the colours still
        // match, so removal waits for the Promote call.
        GetPieceIfEnable(state);

        if(state.promoted) {
            UIs.Promote(state.to, type);
        }
        else if(state.castling) {
            UIs.board.Move(state.CaslingRookCoordinates(), false, true);
        }

        // ゲーム演出
        PlayPieceSound(state);
        ShowPieceMoveEffect(state);

        // Effect and voice sounds play 0.3 s after the piece sound and the move effect.
        this.Delay(() => {

            PlayEffectSound(state);
            PlayVoiceSound(state);
            ShowEffect(state);

        }, 0.3f);

        UIs.board.SwitchBoardEffect(state.white, 0);
        UIs.board.DismissBoardEffect(BoardEffect.Type.LastHand);
        lastPositionEffectID = UIs.board.ShowBoardEffect(BoardEffect.Type.LastHand, to);

        // A new turn starts only once the move has been applied. The end check comes afterwards,
        // so EndProcess stops the clock that WillStartTurn has just started.
        if(!state.willPromote) {
            WillStartTurn();

            if(game.IsEnd()) {
                EndProcess();
            }
        }
    }

    public void PlayPieceSound (Game.State state) {

        // Checks run in priority order, so a checkmate never also plays the check sound; while a
        // promotion is pending, the move sound is played as a non-capture.
        if (state.checkmate) { // チェックメイト
            Piece.PlayCheckmateSound ();
        }
        else if (state.inCheck) { // チェック
            Piece.PlayCheckSound ();
        }
        else if(state.willPromote) { // プロモーションする

            Piece.PlayMoveSound(0);
        }
        else {
            Piece.PlayMoveSound(game.CaptureCount());
        }
    }
    public void PlayEffectSound (Game.State state) {

        if (state.promoted) { // プロモーションをしたとき
            Piece.PlayPromotionSound ();
        }
        else if (state.castling) { // キャスリング
            Piece.PlayCastlingSound ();
        }

    }
    public virtual void PlayVoiceSound (Game.State state) {

        if(state.checkmate) {
            return;
        }

        ChessBGM.PlayStateVoice(GameBGM.SoundEffect(), state);
    }

    public void ShowEffect(Game.State state) {

    }

    public virtual void ShowPieceMoveEffect(Game.State state) {

        UIs.board.SwitchBoardEffect(state.white, 0);
        Coordinate to = state.to;

        BoardEffect.Type? type = null;

        // Erases the previous pending-promotion marker before picking a new effect.
        if(willPromoteEffectId >= 0) {
            UIs.board.boardEffect.Erase(willPromoteEffectId);
            willPromoteEffectId = -1;
        }

        // Priority runs checkmate, check, finished promotion, pending promotion, en passant (no
        // effect), castling, and then an effect chosen by capture count.
        if(state.checkmate) { //チェックメイト
            type = BoardEffect.Type.CheckMate;
        } else if (state.inCheck) { //チェック
            type = BoardEffect.Type.Check;
        } else if (state.promoted) {
            type = BoardEffect.Type.PromotionFinish;
        } else if (state.willPromote) {
            type = BoardEffect.Type.Promotion;
        } else if (state.enpassant) {
        } else if (state.castling) {

            Piece rook = UIs.board.piece(state.CaslingRookCoordinates()[1]);
            Piece king = UIs.board.piece(state.CaslingKingCoordinates()[1]);

            int rook_id = UIs.board.boardEffect.Set(BoardEffect.Type.Castling, rook.transform);
            int king_id = UIs.board.boardEffect.Set(BoardEffect.Type.Castling, king.transform);

            // The castling markers follow the rook and king transforms and are erased, after a
            // delay, once the rook's move callback fires.
            rook.moveCallback = () => {
                this.Delay(() => {
                    UIs.board.boardEffect.Erase(rook_id);
                    UIs.board.boardEffect.Erase(king_id);
                });
            };

        } else {
            // Higher capture counts pick stronger effects, and 5 or more all use ReCapture3.
            switch(game.CaptureCount()) {
            case 0:
                type = BoardEffect.Type.Move;
                break;
            case 1:
                type = BoardEffect.Type.Get;
                break;
            case 2:
                type = BoardEffect.Type.ReCapture0;
                break;
            case 3:
                type = BoardEffect.Type.ReCapture1;
                break;
            case 4:
                type = BoardEffect.Type.ReCapture2;
                break;
            default:
                type = BoardEffect.Type.ReCapture3;
                break;
            }
        }

        // The effect is shown only while the UI is active, and its id is kept only when a
        // promotion is pending, so the next call can erase it.
        if(type != null && UIs != null && UIs.gameObject.activeSelf) {

            int id = UIs.board.ShowBoardEffect(type.Value, to);
            willPromoteEffectId = state.willPromote ? id : -1;
        }

    }

    /// <summary>
    /// Promote the specified promotionType.
    /// </summary>
    /// <param name="promotionType">Promotion type.</param>
    public void Promote(Chess.Piece.Type promotionType) {

        // Reuses the squares of the move that triggered the picker and passes the chosen type, so
        // AfterMoveProcess now applies the move.
        AfterMoveProcess(lastGameState.from, lastGameState.to, promotionType);
    }

    private void GetPieceIfEnable(Game.State state) {

        if(state.isGet && UIs.board.piece(state.to).white != game.whiteTurn) {
            UIs.board.RemovePiece(state.getCoordinate);
            // The captured type's new count comes from the mover's captured-piece list. The target
            // panel is chosen by comparing the side to move with the board's front colour.
            WillChangeGetPieceCounts(state.getType, game.GetPieceCounts(!game.whiteTurn).Count(state.getType), !game.whiteTurn, game.whiteTurn != UIs.board.isFrontWhite ? UIs.FrontGetPieceCount : UIs.BackGetPieceCount);
        }
    }

    #endregion game_move

    protected virtual void WillChangeGetPieceCounts(Chess.Piece.Type type, int count, bool white, PieceCountData countData) {

        // Subclasses can override this to change how a capture updates the panel; the default sets
        // the per-type count and the total points.
        countData.SetTypeCount(type, count);
        countData.SetTotalCount(game.GetPiecesPoint(white));
    }

    protected void StartWaiting() {

        ChessBGM.PlayWaiting(SingletonMonoBehaviour<GameBGM>.Instance);
        UIs.ShowWaiting();
    }

    protected void StartCutIn() {

        ChessBGM.PlayCutin(SingletonMonoBehaviour<GameBGM>.Instance, opponentType);
        UIs.Cutin(opponentType);
    }

    protected void InitializeGameBoard() {

        IsInitializeBoard = true;

        WillStartGame();

        WillStartTurn();
    }

    protected void PlayCurrentGameBGM() {

        // Switches to the second track once either side's piece points exceed 9; for example, 10
        // selects PlayGameB.
        if(game.GetPiecesPoint(true) > 9 || game.GetPiecesPoint(false) > 9) {
            ChessBGM.PlayGameB(SingletonMonoBehaviour<GameBGM>.Instance);
        } else {
            ChessBGM.PlayGameA(SingletonMonoBehaviour<GameBGM>.Instance);
        }
    }

    public void ClickMail() {
        
        // Builds a PGN-style text: a ";" comment line with a shared link for game_id, tag lines
        // for site, date, players and result, then game.PGN().
        string message = string.Empty;
        message += "; " + WebServerEnvironment.Page.SharedLink(new Dictionary<string, string>(){ { "game_id", game_id } }) + "\n\n";
        message += "[Site \"CHESS IXVORIO\"]\n";
        message += "[Date \"" + gameStartTime + "\"]\n";
        message += "[White \"" + whiteUser.name + "\"]\n";
        message += "[Black \"" + blackUser.name + "\"]\n";
        // The Result tag uses the notation of the last state record once the game has ended, and
        // "*" while it is still in progress.
        message += "[Result \"" + (game.IsEnd() ? game.stateRecords[game.stateRecords.Count - 1].notation : "*") +  "\"]\n";

        message += "\n" + game.PGN() + "\n";

        message += "\n";

        WebServerEnvironment.Mail.SetMessage("CHESS IXVORIO", message);
    }

    public virtual void Awake() {

        base.Awake();
    }
}
