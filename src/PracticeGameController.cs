/*
 * Runs a practice chess game against a training engine at one of three levels, plus an optional
 * Caissa engine that plays the user's moves while its count lasts. DidSetUIController picks the
 * user's colour at random, reads the level from scene data and prepares the UI, and WillStartGame
 * then wires up both engines. At each turn start, WillStartTurn launches a thread that sends the
 * position and search limits to one engine. That engine's "bestmove" output is parsed by
 * EngineMove and applied by the _Move coroutine after a minimum delay counted from thinkStartTime.
 * caissaCount is shared across these steps: CaissaStart and CaissaAddUp raise it, bot turns lower
 * it, and reaching zero ends Caissa.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using Chess;
using VelteVia;
using ExtensionsDelayAction;
using SpicyPixel.Threading.Tasks;
public class PracticeGameController : PlayerGameController
{
	[SerializeField]GameObject CaissaPracticeComment;

	private bool showTop = false;
	public Level level;
	private int caissaCount;
	private float thinkStartTime;
	/// <summary>
	/// Two separate engine instances, so the bot and Caissa each keep the output callback set for
	/// them in WillStartGame.
	/// </summary>
	private TrainingBot.MyEngine botEngine = new TrainingBot.MyEngine();
	private TrainingBot.MyEngine caissaEngine = new TrainingBot.MyEngine();

	/// <summary>
	/// Minimum seconds between thinkStartTime and the move being applied; _Move waits out whatever
	/// remains.
	/// </summary>
	private static readonly float botMoveMinTime = 0.5f;
	private static readonly float caissaMoveMinTime = 1.0f;

	public static readonly string SceneInfoLevelKey = "Level";

	public enum Level
	{
		Hard = 0,
		Normal = 1,
		Easy = 2
	}

	///　Levelごとのボットのアバター
	public static Texture2D botAvatar(Level level)
	{
		string filename = string.Empty;
		switch (level)
		{
		case Level.Hard:
			filename = "practice_hard";
			break;
		case Level.Normal:
			filename = "practice_normal";
			break;
		case Level.Easy:
			filename = "practice_easy";
			break;
		}

		return Resources.Load(filename) as Texture2D;
	}

	///　Levelごとのボットの名前
	public static string botName(Level level)
	{
		string name = string.Empty;
		switch (level)
		{
		case Level.Hard:
			name = "Hard";
			break;
		case Level.Normal:
			name = "Normal";
			break;
		case Level.Easy:
			name = "Easy";
			break;
		}

		return name;
	}

	/// Levelごとのボットの思考Depth
	public static int botDepth(Level level)
	{
		// The depth is combined with botRand in the engine's go command; Normal, for example,
		// produces "go random 50 depth 2".
		switch (level)
		{
		case Level.Hard:
			return 4;
		case Level.Normal:
			return 2;
		case Level.Easy:
			return 1;
		default:
			return 0;
		}
	}

	/// カイサ
	public static int caissaDepth()
	{
		return 5;
	}

	public static int caissaRand()
	{
		return 1;
	}

	/// Levelごとのボットの次の手のランダム度
	public static int botRand(Level level)
	{
		switch (level)
		{
		case Level.Hard:
			return 100;
		case Level.Normal:
			return 50;
		case Level.Easy:
			return 100;
		default:
			return 0;
		}
	}

	/// Levelごとの相手の種類
	public static GameController.OpponentType botOpponetType(Level level)
	{
		switch (level)
		{
		case Level.Hard:
			return OpponentType.Hard;
		case Level.Normal:
			return OpponentType.Normal;
		case Level.Easy:
			return OpponentType.Easy;
		default:
			// Any value outside the three levels, such as a bad cast from scene data, throws here
			// and aborts setup in DidSetUIController.
			throw new System.Exception();
		}
	}

	private bool isBotTurn { get { return !isUserTurn; } }
	
	protected override void DidSetUIController()
	{
		NoticeManager.Instance.SetState("practice");
		this.CaissaPracticeComment.SetActive(true);
		// A coin flip each game decides the user's colour; the board orientation and the bot's
		// side both follow from it.
		isUserWhite = Random.Range(0, 2) == 0;
		UIs.SetFrontWhite(isUserWhite);

		UIs.endCutinEffect.resultEffect.isPlayNowButtonOn = true;

		level = (Level)SceneManager.Instance.GetSceneInfoData(SceneInfoLevelKey, level);
		// opponentType depends on the level read just above, so these two lines must stay in this
		// order.
		opponentType = botOpponetType(level);
		UIs.endCutinEffect.resultEffect.isTwitterButtonOn = false;
		UIs.endCutinEffect.resultEffect.isFacebookButtonOn = false;
		UIs.endCutinEffect.resultEffect.isMailButtonOn = false;
		UIs.endCutinEffect.resultEffect.isPlayNowButtonOn = showTop;

		UIs.DisableButton(UIs.DrawButton);
		UIs.DismissRatings();
		UIs.DismissTimes();
		UIs.DismissWinRecord();

		UIs.board.isFrontWhite = isUserWhite;
		UIs.SetNames("Human", botName(level));
		UIs.SetAvatars(DeafaultData.Avatar(), botAvatar(level));
		UIs.HiddenButton(UIs.DrawButton, true);

		UIs.CaissaButton.gameObject.SetActive(false);

		var www = new HTTPWWW();
		// The request is asynchronous. On error the Caissa button stays hidden, and it appears
		// only when the config has a true practice_caissa field.
		www.GetURL(WebServerEnvironment.API.Config(), response => {
			if(!string.IsNullOrEmpty(response.error)) {
				return;
			}
			var j = new JSONObject(response.text);
			UIs.CaissaButton.gameObject.SetActive(j.HasField("practice_caissa") && j["practice_caissa"].b);
		});

		// Board initialisation waits until the cut-in calls back, and the cut-in itself starts 0.1
		// seconds later through Delay.
		UIs.cutInCallbackAction = () => {
			InitializeGameBoard();
		};
		StartWaiting();

		Adverse.Instance.Practice();

		WebServerEnvironment.GoogleAnalytics.D().TrackSession(true).TrackAppview("practice_" + PracticeGameController.botName(level));
		GoogleAnalyticsV3.getInstance().LogScreen("practice_" + PracticeGameController.botName(level));
		
		this.Delay(() =>{
			StartCutIn();
		}, 0.1f);
	}

	protected override void WillStartGame()
	{
		base.WillStartGame();

		// エンジンの準備
		for (int i = 0; i < 2; ++i) {
			// Index 0 is Caissa ("god") and index 1 is the bot; only Caissa gets a completion
			// callback.
			TrainingBot.MyEngine engine = (i == 0) ? caissaEngine : botEngine;

			System.Action callback = null;
			if (i == 0) {
				callback = () => {
					// After a Caissa move, Caissa is ended once its count has run out and the game
					// is still going.
					if(caissaCount == 0 && !game.IsEnd()) {
						CaissaEnd(false);
					}
				};
			}

			string type = (i == 0) ? "god" : "bot";

			engine.OutputCallback = (line) => {
				// Only the first token of each output line is checked, and every line other than
				// bestmove is ignored.
				string command = line.Trim().Split()[0];

				if (command == "bestmove") {
					EngineMove(line, type == "bot" ? botMoveMinTime : caissaMoveMinTime, callback);
				}
			};

			engine.Uciok();
			engine.Readyok();
		}
	}
	
	#region Callback
	protected override void WillStartTurn()
	{
		base.WillStartTurn();
		// Caissa thinks on the user's turn only while caissa is on; the bot thinks on every other
		// turn.
		bool caissaMoveTrigger = caissa && isUserTurn;
		bool botMoveTrigger = isBotTurn;
		UIs.EnableButton(UIs.DrawButton, false);
		
		if ((caissaMoveTrigger || botMoveTrigger) && !game.IsEnd()) {
			// Recording the start time before the thread launches lets _Move subtract thinking
			// time from the minimum delay.
			this.thinkStartTime = Time.realtimeSinceStartup;
			var thread = new Thread(caissaMoveTrigger ? new ThreadStart(this.CaissaThink) : new ThreadStart(this.BotThink));
			thread.Start();
		}
		// 97 is the same ceiling at which CaissaAddUp disables the button, so the button is not
		// re-enabled at or above it.
		if(caissaCount < 97) {
			UIs.EnableButton(UIs.CaissaButton, true);
		}


		// The count drops once at the start of each bot turn, so a grant of 3 lasts three bot
		// turns.
		if(!isUserTurn && caissaCount > 0) {
			--caissaCount;
		}
	}
	#endregion

	#region Think
	private void CaissaThink()
	{
		this.EngineThink(caissaEngine, caissaDepth(), caissaRand());
	}

	private void BotThink()
	{
		this.EngineThink(botEngine, botDepth(level), botRand(level));
	}

	/// GodFishに思考の命令と処理結果の取得を指示
	private void EngineThink(TrainingBot.MyEngine engine, int depth, int random)
	{
		// The engine receives the current FEN, then the search limits, and is then asked to report
		// its best move through OutputCallback.
		string pos = "position " + game.ToFEN();

		string think = string.Format("go random {0} depth {1}", random, depth);

		engine.Position(pos);
		engine.Think(think);
		engine.SendBestMove();
	}
	
	private void EngineMove(string line, float minTime, System.Action callback = null)
	{
		string[] elements = line.Trim().Split();
		string command = elements[0];

		// A bestmove line with no move token is dropped, and no move is made.
		if (command == "bestmove" && elements.Length > 1) {
			string str = elements[1];

			// "e7e8q" gives from e7 and to e8, and its fifth character q is the promotion;
			// four-character moves keep Blank.
			Coordinate from = new Coordinate(str.Substring(0, 2));
			Coordinate to = new Coordinate(str.Substring(2, 2));
			Chess.Piece.Type promote = Chess.Piece.Type.Blank;
			if (str.Length == 5) {
				promote = Chess.Piece.typeFromString(str.Substring(4, 1));
			}

			// The move is handed to taskFactory as the _Move coroutine instead of being applied
			// inside the engine callback.
			base.taskFactory.StartNew(_Move(from, to, promote, callback, minTime));
		}
	}

	// 思考開始から最低待機時間が経過するまで待ってから手を指す
	private IEnumerator _Move(Coordinate from, Coordinate to, Chess.Piece.Type type, System.Action callback, float minTime)
	{
		// Only the remainder is waited: with minTime 0.5 and 0.2 s already spent, the wait is 0.3
		// s; a longer think clamps it to 0.
		yield return new WaitForSeconds(Mathf.Max(0, minTime - (Time.realtimeSinceStartup - thinkStartTime)));
		// The game may have ended during the wait, and in that case the move is discarded.
		if (game.IsEnd()) yield break;

		// The turn is re-checked when the move is applied, so a Caissa move goes through
		// CaissaMove together with its callback.
		if (isUserTurn && caissa) {
			this.CaissaMove(from, to, type, callback);
		} else {
			this.Move(from, to, type);
			if (callback != null) {
				callback();
			}
		}
	}
	#endregion

	#region Action
	public override void DoResign()
	{
		// The flag passed is the negation of isUserWhite, which ties the result to the side
		// opposite the user.
		EndByWhiteResult(new Game.Result(!isUserWhite, WinLoseType.Resign));
	}
	#endregion

	#region Caissa
	protected override void CaissaStart()
	{
		caissaCount = 3;
		thinkStartTime = Time.realtimeSinceStartup + 1; // カイサ表示の演出を踏まえて1秒加算する
		SetCaissaCount(caissaCount);

		base.CaissaStart();

		// カイサ初回呼び出し時は、思考スレッドをこちらで担当。カイサを使用したら、自動での思考処理が始まるため
		var thread = new Thread(new ThreadStart(this.CaissaThink));
		thread.Start();
	}

	protected override void CaissaAddUp()
	{
		base.CaissaAddUp();
		// Each add-up grants three more turns on top of whatever remains.
		caissaCount = caissaCount + 3;

		SetCaissaCount(caissaCount);

		if(caissaCount >= 97) {
			UIs.EnableButton(UIs.CaissaButton, false);
		}
	}
	#endregion
	
	void Update(){
		// Once the game is over, the back action returns to the previous scene; otherwise it goes
		// through the resign flow.
		BackManager.sharedInstance.BackInUpdate(() => {
			if(game.IsEnd()){
				GameBGM.SoundEffect().PlayCancel();
				SceneManager.Instance.LoadOldScene();
			} else {
				this.ClickResign();
			}
		});
	}

	//　カイサをタップすると、カイサの画面表示をGoogle Analyticsに送信
	public override void ClickCaissa ()
	{
		WebServerEnvironment.GoogleAnalytics.D().TrackSession(true).TrackAppview("practice_caissa");
        GoogleAnalyticsV3.getInstance().LogScreen("practice_caissa");
        base.ClickCaissa ();
	}
}
