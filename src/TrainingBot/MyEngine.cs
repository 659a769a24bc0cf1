/*
 * Engine side of a UCI-style text protocol. Each public method answers one command by writing
 * lines through OutputCallback, which must be assigned before any of them run. All commands share
 * one Board: Position changes it, and perft, search and GameResult read it. Think stores the
 * search outcome in result_ for a later SendBestMove, and Perft and Eperft count leaf nodes by
 * playing and undoing moves on the shared board.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using Debug = System.Diagnostics.Debug;

namespace TrainingBot
{
	/// <summary>
	/// エンジン
	/// </summary>
	class MyEngine
	{
        public Action<string> OutputCallback;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MyEngine()
        {
			// 平手初期化
			board_.SetOpening();
		}

		/// <summary>
		/// 名前とバージョンを送る文字列
		/// </summary>
		private string name_ = "Training Bot 1.01";

		/// <summary>
		/// 作者を送る文字列
		/// </summary>
		private string author_ = "Author";

		/// <summary>
		/// 盤面
		/// </summary>
		private Board board_ = new Board();

		/// <summary>
		/// 探索
		/// </summary>
		private Search search_ = new Search();

		/// <summary>
		/// 探索結果
		/// </summary>
		private SearchResult result_ = new SearchResult();

        /// <summary>
        /// 結果を出力する
        /// </summary>
        /// <param name="line">出力文字列</param>
        private void Output(string line)
        {
            OutputCallback(line);
        }

		/// <summary>
		/// uci -> uciok
		/// </summary>
		public void Uciok()
		{
			Output("id name " + name_);
			Output("id author " + author_);
			Output("uciok");
		}

		/// <summary>
		/// isready -> readyok
		/// </summary>
		public void Readyok()
		{
			Output("readyok");
		}

		/// <summary>
		/// 下手糞盤面表示
		/// </summary>
		public void Print()
		{
			Output(board_.ToString());
		}

		/// <summary>
		/// 盤面を任意局面にする
		/// </summary>
		/// <param name="line">局面の入力文字列</param>
		public void Position(string line)
		{
			board_.Position(line);
		}

		/// <summary>
		/// 局面から任意の深さまで全部読んで合法手の数を出力する
		/// </summary>
		/// <param name="line">深さの入力文字列</param>
		public void Perft(string line)
		{
			// Expects "perft <depth>"; a missing depth is ignored, and a non-number throws in
			// int.Parse.
			string[] strs = line.Trim().Split();

			if (strs.Length < 2) return;

			Perft(int.Parse(strs[1]));
		}

		/// <summary>
		/// Prints the board, counts leaf nodes down to `depth`, then reports the count, whole
		/// seconds and nodes per second. A depth of 1 or below, including 0, only counts the
		/// current legal moves.
		/// </summary>
		public ulong Perft(int depth)
		{
			Print();

			ulong ret;
			var stopwatch = Stopwatch.StartNew();

			if (depth > 1)
			{
				ret = perftMid(depth, true);
			}
			else
			{
				ret = (ulong)board_.LegalMoves();
			}

			stopwatch.Stop();

			Output("depth:" + depth);
			Output("leaf nodes:" + ret);
			// Integer division, so 1500 ms prints 1(sec).
			Output("time:" + stopwatch.ElapsedMilliseconds / 1000 + "(sec)");
			Output("nps:" + NPS(ret, stopwatch.ElapsedMilliseconds));

			return ret;
		}

		#region eperft
		/// <summary>
		/// Expects "eperft &lt;input file&gt; &lt;output file&gt;".
		/// </summary>
		public void Eperft(string line)
		{
			string[] strs = line.Trim().Split();

			if (strs.Length < 3) return;

			Eperft(strs[1], strs[2]);
		}

		/// <summary>
		/// Runs a perft test file. "id" lines name the next case, "epd" lines become a "position
		/// fen" command, and "perft &lt;depth&gt; &lt;expected&gt;" lines are checked against
		/// Perft. Each mismatch is written to the output file with the id, the count, the line and
		/// the position, and totals are written at the end.
		/// </summary>
		public void Eperft(string input, string output)
		{
			string line;
			string cmd, id = "", epd = "";

			StreamReader sr;
			try
			{
				sr = new StreamReader(input);
			}
			catch (System.IO.IOException ex)
			{
				Output(ex.Message);
				return;
			}

			StreamWriter sw;
			try
			{
				sw = new StreamWriter(output);
				sw.AutoFlush = true;
			}
			catch (System.IO.IOException ex)
			{
				Output(ex.Message);
				// Closes the input file, already open, before giving up when the output file
				// cannot be created.
				sr.Close();
				return;
			}

			ulong correct = 0, incorrect = 0;

			while ((line = sr.ReadLine()) != null)
			{
				string[] list = line.Split();

				var it = list.GetEnumerator();
				if (!it.MoveNext()) continue;
				cmd = (string)it.Current;

				if (cmd == "id")
				{
					if (!it.MoveNext()) continue;
					id = (string)it.Current;

					Output(line);
				}
				else if (cmd == "epd")
				{
					// Turns "epd <fields>" into "position fen <fields>" for Board.Position.
					epd = line.Replace("epd", "position fen");
					Position(epd);
				}
				else if (cmd == "perft")
				{
					if (!it.MoveNext()) continue;
					int depth = int.Parse((string)it.Current);

					if (!it.MoveNext()) continue;
					ulong answer = ulong.Parse((string)it.Current);

					var nodes = Perft(depth);

					if (nodes == answer)
					{
						++correct;
					}
					else
					{
						++incorrect;
						sw.WriteLine(id + ":" + nodes + "(" + line + ")");
						sw.WriteLine(epd);
					}

					Output("correct = " + correct);
					Output("incorrect = " + incorrect);
				}
			}

			sw.WriteLine("correct = " + correct);
			sw.WriteLine("incorrect = " + incorrect);

			sr.Close();
			sw.Close();
		}
		#endregion

		/// <summary>
		/// 思考ルーチン
		/// </summary>
		/// <param name="line">: サーチオプションの文字列</param>
		public void Think(string line)
		{
			SearchOption option;
			ParseSearchOption(line, out option);

			// Fills result_, which SendBestMove reads afterwards.
			search_.IterativeDeeping(board_, option, out result_);
		}

		/// <summary>
		/// 結果をGUIに返す
		/// </summary>
		public void SendBestMove()
		{
			// ベストな手がない場合は投了する
			if (result_.pv_.Count <= 0)
			{
				Output("bestmove");
			}
			else
			{
				// The first move of the principal variation is the reply.
				Output("bestmove " + result_.pv_[0].ToString());
			}
		}

		/// <summary>
		/// 結果をGUIに返す
		/// </summary>
		public void GameResult(){
			// Appends every finishing condition that holds, so several reasons can appear; a bare
			// "gameresult" means play continues. The draw words match those Game.GetDrawType
			// accepts.
			string result = "gameresult";
			if( board_.LegalMoves() <= 0 ){
				if( !board_.InCheck() ){
					result += " stalemate";
				}else{
					// With no legal moves and in check, the side to move is mated, so black to
					// move means white wins.
					result += board_.turn_ == Color.BLACK ? " whitewin" : " blackwin";
				}
			}
			if( board_.IsMaterialDraw()	){
				result += " bookdraw";
			}
			if( board_.IsFiftyMoveRule()	){
				result += " rule50";
			}
			if( board_.IsRepetition()	){
				result += " repetition";
			}
			Output(result);
		}

		/// <summary>
		/// 文字列をパースして各オプションをセットアップする
		/// </summary>
		/// <param name="line">入力文字列</param>
		/// <param name="option">サーチオプション</param>
		private void ParseSearchOption(string line, out SearchOption option)
		{
            // words[0] is the command itself and is skipped. Each keyword takes the following word
            // as its value; for example, "go depth 6 nodes 100000" sets depth 6 and nodes 100000.
            // A keyword with no value after it is ignored, and unknown words are skipped.
            string[] words = line.Trim().Split();

			option = new SearchOption();
			option.Clear();

			for (int i = 1; i < words.Count(); ++i)
			{
				switch (words[i])
				{
					case "depth":
						if (++i < words.Count()) option.depth_ = int.Parse(words[i]);
						break;
					case "nodes":
						if (++i < words.Count()) option.nodes_ = ulong.Parse(words[i]);
						break;
					case "random":
						if (++i < words.Count()) option.rand_ = int.Parse(words[i]);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// perft下請け
		/// </summary>
		/// <param name="depth">: 残り探索深さ</param>
		/// <returns>ノード数</returns>
		private ulong perftMid(int depth)
		{
			return perftMid(depth, false);
		}

		/// <summary>
		/// perft下請け
		/// </summary>
		/// <param name="depth">: 残り探索深さ</param>
		/// <param name="root">: ルートノードからの呼び出しか</param>
		/// <returns>ノード数</returns>
		private ulong perftMid(int depth, bool root)
		{
			// Plays each move, recurses one level shallower, and undoes the move with Prev so the
			// board ends unchanged. At depth 2 it counts each child's legal moves instead of
			// playing them, and at the root it prints the count for each move.
			List<Move> moveList;
			board_.GenerateMoves(out moveList);

			ulong sum = 0;

			for (int i = 0, size = moveList.Count(); i < size; ++i)
			{
				board_.Next(moveList[i]);

				ulong nodes;

				if (depth > 2)
				{
					nodes = perftMid(depth - 1);
				}
				else
				{
					nodes = (ulong)board_.LegalMoves();
				}

				board_.Prev();

				if (root)
				{
					Output(moveList[i].ToString() + ":" + nodes);
				}

				sum += nodes;
			}

			return sum;
		}

        /// <summary>
        /// ノード数と経過時間(ミリ秒)を渡してnpsを計算する
        /// </summary>
        /// <param name="nodes">: 探索したノード数</param>
        /// <param name="time">: 探索の経過時間</param>
        /// <returns>cpuのスペックによって異なる</returns>
        private ulong NPS(ulong nodes, long time)
        {
            // Clamped to 1 ms so that a very fast run does not divide by zero; for example,
            // 2,000,000 nodes in 500 ms give 4,000,000 nps.
            time			= Math.Max(1, time);
            
			return nodes * 1000 / (ulong)time;
        }
	}
}
