/*
 * Tracks one chess game by driving two boards in step: the engine Board decides legal moves, check
 * and draw rules, while Position holds the pieces and captured lists shown to the player. A move
 * enters Next as coordinates or as a four- or five-character string. state() builds its State
 * record, Next turns that into algebraic notation, ChangePosition updates Position, and only then
 * is the engine board advanced and the turn flipped. GenerateMoves must run before each Next,
 * because notation, promotion choices and end detection all read the `moves` list it fills; it
 * also calls End once a finishing condition holds. stateRecords keeps one State per ply, plus a
 * final result-only State once the game ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TrainingBot;

namespace Chess{
	public class Game{
		/// <summary>
		/// Legal moves for the side to move, refilled only by GenerateMoves, which the constructor
		/// calls first.
		/// </summary>
		List<Move> moves;

		/// <summary>
		/// Engine board kept in step with Position; it supplies move generation, check, and the
		/// draw rules.
		/// </summary>
		TrainingBot.Board gameBoard				= new TrainingBot.Board();

		/// <summary>
		/// Start of the position command that GetPosition and ToFEN replay; Reset sets it to the
		/// text before "moves".
		/// </summary>
		public string			fenOrStartpos		= "startpos";
		/// <summary>
		/// Pieces and captured lists shown to the player; ChangePosition changes it and Reset
		/// replaces it.
		/// </summary>
		public Position			position			= new Position();

		/// <summary>
		/// Clock values GetTimes returns for a side that has no recorded time yet; they start at
		/// -1.
		/// </summary>
		public float			whiteStartTime		= -1.0f;
		public float			blackStartTime		= -1.0f;
		/// <summary>
		/// Side to move; Next flips it after each move and Reset reads it from the FEN.
		/// </summary>
		public bool				whiteTurn			= true;

		/// <summary>
		/// One entry per ply in play order, followed by a single result-only State (null from and
		/// to) once End runs. Notation methods read white plies at even positions and black plies
		/// at odd ones.
		/// </summary>
		public List<State>		stateRecords		= new List<State>();
		/// <summary>
		/// Null while the game continues; IsEnd tests it and End sets it.
		/// </summary>
		public Result			whiteResult;

		public Game(){
			gameBoard.SetOpening();
			GenerateMoves();
		}

		/// <summary>
		/// Returns {white, black} times for `move` plies. From move 2 on, i is move-1, or move-2
		/// when record move-1 is a result entry. The parity of i decides which side record i
		/// belongs to, and the other side reads the record before it. Example: move 3 with a normal
		/// record 2 gives i = 2, so white reads record 2 and black reads record 1.
		/// </summary>
		public float[] GetTimes( int move ){
			if(move == 0 || stateRecords.Count == 1){
				return new float[]{whiteStartTime, blackStartTime};
			}else if(move == 1){
				return new float[]{stateRecords[0].time, blackStartTime};
			}else{
				int whiteIndex; int blackIndex;
				int i = move - (stateRecords[move-1].whiteResult == null ? 1 : 2);
				if(i % 2 == 0){
					whiteIndex = i; blackIndex = i-1;
				}else{
					whiteIndex = i-1; blackIndex = i;
				}
				return new float[]{ stateRecords[whiteIndex].time, stateRecords[blackIndex].time };
			}
		}

		/// <summary>
		/// Outcome for one side: win is true for a win, false for a loss and null for a draw.
		/// IsDraw therefore depends on win alone, and drawType only matters when win is null.
		/// </summary>
		public class Result{
			public DrawType		drawType;
			public WinLoseType	winLoseType;
			bool?				win;

			public Result(DrawType drawType){
				this.drawType = drawType;
				this.win = null;
			}

			public Result(bool win, WinLoseType winLoseType){
				this.win = win;
				this.winLoseType = winLoseType;
			}

			/// <summary>
			/// Parses a result word and reason as white's outcome, then flips it when `white` is
			/// false, so the returned Result describes the requested side.
			/// </summary>
			public static Result GetResult(string result, string reason, bool white){
				Result whiteResult = GetWhiteResult(result, reason);
				return white ? whiteResult : whiteResult.Inverse();
			}

			/// <summary>
			/// Accepts only "draw", "white" or "black"; any other word throws, as does an unknown
			/// reason inside the helpers.
			/// </summary>
			public static Result GetWhiteResult(string result, string reason){
				if(result == "draw") return new Result( Game.GetDrawType(reason) );
				else if(result == "white") return new Result( true, Game.GetWinLoseType(reason) );
				else if(result == "black") return new Result( false, Game.GetWinLoseType(reason) );
				else throw new Exception();
			}

			/// <summary>
			/// A draw is copied unchanged; a decided game keeps its reason with the winner swapped.
			/// Testing IsDraw first keeps win.Value from being read while win is null.
			/// </summary>
			public Result Inverse(){
				return IsDraw() ? new Result(this.drawType) : new Result(!this.win.Value, this.winLoseType);
			}

			public bool IsWin() { return this.win != null && this.win == true; }
			public bool IsLose(){ return this.win != null && this.win == false; }
			public bool IsDraw(){ return this.win == null; }
		}

		/// <summary>
		/// Matches the reason against each listed type's lower-case name, so "checkmate" yields
		/// Checkmate; unlisted or differently cased text throws.
		/// </summary>
		public static WinLoseType GetWinLoseType(string result){
			WinLoseType[] types	= new WinLoseType[]{WinLoseType.Checkmate, WinLoseType.Resign, WinLoseType.Unbind, WinLoseType.Timeout, WinLoseType.Fault, WinLoseType.Error};
			foreach(WinLoseType type in types){
				if(type.ToString().ToLower() == result){
					return type;
				}
			}
			throw new Exception();
		}

		public static DrawType GetDrawType(string result){
			// "rule50" is the word MyEngine.GameResult prints for the fifty-move rule, and it
			// matches no enum name, so it is mapped before the loop; "stalemate", "bookdraw" and
			// "repetition" match inside the loop.
			if(result == "rule50") return DrawType.FiftyMoveRule;

			DrawType[] types	= new DrawType[]{DrawType.FiftyMoveRule, DrawType.Repetition, DrawType.BookDraw, DrawType.DrawOffer, DrawType.Stalemate, DrawType.Unbind, DrawType.Timeout};
			foreach(DrawType type in types){
				if(type.ToString().ToLower() == result){
					return type;
				}
			}
			throw new Exception();
		}

		/// <summary>
		/// Throws when no State has been recorded; CurrentState returns null in that case.
		/// </summary>
		public State LastState{
			get{ return stateRecords[stateRecords.Count-1]; }
		}

		/// <summary>
		/// A "startpos" answer is replaced by the full initial FEN. Any other answer loses its
		/// first four characters, and Reset then expects the side to move as the second
		/// space-separated field.
		/// </summary>
		static string FEN(TrainingBot.Board gameBoard){
			string fen = gameBoard.ToFEN();
			if(fen == "startpos") return "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";
			else return fen.Substring(4);
		}

		public string FEN(){
			return Game.FEN(this.gameBoard);
		}

		/// <summary>
		/// Rebuilds the Position after the first `index` records by replaying them on a fresh
		/// engine board from fenOrStartpos, skipping result records. Captured pieces in the result
		/// come only from what is missing compared with the starting set.
		/// </summary>
		public Position GetPosition( int index ){
			TrainingBot.Board gameBoard		= new TrainingBot.Board();
			string input		= fenOrStartpos + " moves";
			for(int i = 0; i < index; ++i){
				if( stateRecords[i].whiteResult == null ) input += " " + stateRecords[i].OneRecord();
			}
			gameBoard.Position(input);
			return Position.PositionFromFen( FEN(gameBoard) );
		}

		/// <summary>
		/// Loads a command such as "startpos moves e2e4 e7e5". The text before "moves" becomes
		/// fenOrStartpos, both boards are set from it, records and result are cleared, and each
		/// listed move is replayed through Next so that every State and notation is built.
		/// </summary>
		public void Reset( string startposMoves ){
			startposMoves		= startposMoves.Trim();
			string[] spm 	= startposMoves.Split( new string[]{"moves"}, StringSplitOptions.RemoveEmptyEntries );

			fenOrStartpos		= spm[0];
			gameBoard.Position(		fenOrStartpos + " moves" );

			string fen			= this.FEN();
			whiteTurn			= fen.Split(' ')[1] == "w";
			
			position			= Position.PositionFromFen( fen );

			stateRecords		= new List<State>();
			whiteResult			= null;
			// With no "moves" part there is nothing to replay.
			if( spm.Length < 2 ) return;

			string[] movesStr	= spm[1].Split(' ');
			for(int i = 0; i < movesStr.Length; ++i){
				// Tokens of other lengths are skipped, including empty ones left by the split.
				if(movesStr[i].Length == 4 || movesStr[i].Length == 5){
					// `moves` must describe the current position before Next builds notation, so
					// it is regenerated before each replayed move. After the loop it still
					// reflects the position before the last move.
					GenerateMoves();
					Next( movesStr[i], true );
				}
			}
		}

		public Piece piece( Coordinate co ){
			return position.BoardPieces.piece(co);
		}

		/// <summary>
		/// Whole move pairs; a result record also adds to Count.
		/// </summary>
		public int Ply(){ return stateRecords.Count / 2; }

		/// <summary>
		/// Builds a position command, not a FEN: the start text, "moves", then each record's
		/// coordinate move. A result record adds an empty token.
		/// </summary>
		public string ToFEN(){
			string fen		= fenOrStartpos + " moves ";
			foreach(State state in stateRecords){
				fen			+= " " + state.OneRecord();
			}
			return fen;
		}

		/// <summary>
		/// Material this side has taken, scored from the opponent's lost pieces.
		/// </summary>
		public int GetPiecesPoint( bool white ){
			LostPieces pieces = white ? position.BlackLostPieces : position.WhiteLostPieces;
			return pieces.Point();
		}

		/// <summary>
		/// Counts the unbroken run of captures on the last capture square, ending at the latest
		/// record. Example: Bxd5 Nxd5 Qxd5 gives 3. A non-capture or a different square ends the
		/// run, and a result record as the last entry gives 0.
		/// </summary>
		public int CaptureCount(){
			if(stateRecords.Count == 0 || !stateRecords[stateRecords.Count-1].isGet) return 0;
			int count = 1;
			Coordinate lastTo = stateRecords[stateRecords.Count-1].to;
			for(int i = stateRecords.Count-2; i >= 0; --i){
				if(stateRecords[i].to.Equals(lastTo) && stateRecords[i].isGet){
					++count;
				}else{
					break;
				}
			}
			return count;
		}

		public State CurrentState(){
			return stateRecords.Count > 0 ? stateRecords[stateRecords.Count - 1] : null;
		}

		void Resign()	{ End( WinLoseType.Resign ); }
		void Timeout()	{ End( WinLoseType.Timeout ); }
		void Fault()	{ End( WinLoseType.Fault ); }
		void Resign( bool white )	{ End( WinLoseType.Resign, white ); }
		void Timeout( bool white )	{ End( WinLoseType.Timeout, white ); }
		void Fault( bool white )	{ End( WinLoseType.Fault, white ); }
		void DrawOffer()			{ End( DrawType.DrawOffer); }

		/// <summary>
		/// In the two-argument form, `white` names the losing side (it builds Result(!white)); this
		/// form passes the side not to move.
		/// </summary>
		void End( WinLoseType winLoseType ){ End( winLoseType, !whiteTurn ); }
		void End( WinLoseType winLoseType, bool white){ End( new Result(!white, winLoseType) ); }
		void End( DrawType drawType ){ End(new Result(drawType)); }
		/// <summary>
		/// Throws if the game already ended, so a result is recorded at most once. The result entry
		/// has null squares, so OneRecord gives it an empty string while its notation shows the
		/// score.
		/// </summary>
		public void End( Result result ){
			if( IsEnd() ) throw new InvalidOperationException();
			State state		= new State(null, null, whiteTurn);
			state.whiteResult	= result;
			whiteResult			= result;
			if(state.whiteResult.IsWin()){
				state.record	= "1-0";
			}else if(state.whiteResult.IsLose()){
				state.record	= "0-1";
			}else if(state.whiteResult.IsDraw()){
				state.record	= "1/2-1/2";
			}
			
			stateRecords.Add(state);
		}

		/// <summary>
		/// Judges the position that `moves` belongs to, in a fixed order. No legal moves means
		/// checkmate when in check (the side not to move wins) or stalemate otherwise; after that
		/// come material draw, the fifty-move rule and repetition. Null means play continues.
		/// </summary>
		Result WhiteResult(){
			if(moves.Count == 0) return gameBoard.InCheck() ? new Result(!whiteTurn, WinLoseType.Checkmate) : new Result(DrawType.Stalemate);
			if(gameBoard.IsMaterialDraw()) return new Result(DrawType.BookDraw);
			if(gameBoard.IsFiftyMoveRule()) return new Result(DrawType.FiftyMoveRule);
			if(gameBoard.IsRepetition()) return new Result(DrawType.Repetition);
			return null;
		}

		public bool IsEnd(){
			return whiteResult != null;
		}

		/// <summary>
		/// Snapshot of one ply, or of the game result when whiteResult is set. Game.state fills the
		/// capture, castling and check flags before Position changes.
		/// </summary>
		public class State{
			public Result 		whiteResult;
			/// <summary>
			/// Set only for a pawn move that reaches the last rank: the promotion pieces the
			/// legal-move list allows for this from-to pair.
			/// </summary>
			public Piece.Type[]	promotableTypes;
			public Piece.Type	promotionType;
			public bool			enpassant		= false;
			/// <summary>
			/// Original type of the captured piece, so a captured promoted piece counts as a pawn;
			/// Blank means no capture.
			/// </summary>
			public Piece.Type	getType			= Piece.Type.Blank;
			/// <summary>
			/// Square the captured piece stood on; it differs from `to` only for en passant.
			/// </summary>
			public Coordinate	getCoordinate	= null;
			public bool			kingSideCasling	= false;
			public bool			queenSideCasling= false;

			public Coordinate	from;
			public Coordinate	to;

			public bool			white;

			public bool			inCheck;
			public bool			checkmate;

			public float		time			= -1.0f;
			public string		record			= string.Empty;

			public State(Coordinate from, Coordinate to, bool white, Piece.Type promotionType){
				this.from			= from;
				this.to				= to;
				this.white			= white;
				this.promotionType	= promotionType;
			}
			public State(Coordinate from, Coordinate to, bool white): this(from, to, white, Piece.Type.Blank){}

			public bool promoted{
				get{ return promotionType != Piece.Type.Blank; }
			}

			/// <summary>
			/// True when a promotion square is reached but no piece has been chosen yet.
			/// </summary>
			public bool willPromote{
				get{ return promotableTypes != null && !promoted ; }
			}

			public bool castling{
				get{ return kingSideCasling || queenSideCasling; }
			}
			public string notation{
				get{ return this.record; }
			}
			public bool isGet{
				get{ return getType != Piece.Type.Blank; }
			}

			/// <summary>
			/// Coordinate form such as "e7e8" plus any promotion letter; empty for result records.
			/// </summary>
			public string OneRecord(){
				if( from == null || to == null ) return string.Empty;
				return from.ToString() + to.ToString() + (promoted ? PieceName.ToOneLetter(promotionType) : string.Empty) ;
			}

			public bool IsEnd(){
				return whiteResult != null;
			}

			/// <summary>
			/// Rook moves from x 7 or 0 (h- or a-file) to x 5 or 3 (f- or d-file) on the mover's
			/// back rank. Throws for a non-castling move; each pair is from, then to, as MovePiece
			/// expects.
			/// </summary>
			public Coordinate[] CaslingRookCoordinates(){
				if(!castling) throw new Exception();
				return new Coordinate[]{
					new Coordinate( kingSideCasling ? 7 : 0	, white ? 0 : 7 ),
					new Coordinate( kingSideCasling ? 5 : 3	, white ? 0 : 7 )
				};
			}
			/// <summary>
			/// King moves from x 4 (e-file) to x 6 or 2 (g or c), on rank index 0 for white and 7
			/// for black.
			/// </summary>
			public Coordinate[] CaslingKingCoordinates(){
				if(!castling) throw new Exception();
				return new Coordinate[]{
					new Coordinate( 4						, white ? 0 : 7 ),
					new Coordinate( kingSideCasling ? 6 : 2	, white ? 0 : 7 )
				};
			}
		}


		/// <summary>
		/// Builds the State for a move without committing it. Piece facts come from Position, so
		/// this must run before ChangePosition moves anything. Check and mate are found by playing
		/// the move on the engine board and taking it back with Prev, so the engine board must
		/// still be at the position before the move.
		/// </summary>
		public State state(Coordinate from, Coordinate to, Piece.Type promotionType = Piece.Type.Blank){
			State state			= new State(from, to, whiteTurn);

			Piece fromPiece		= piece(from), toPiece = piece(to);
			bool white			= fromPiece.white;
			string fromColumn	= from.column, toColumn = to.column, toRank = to.rank;

			state.promotionType	= promotionType;

			switch(fromPiece.type){
				case Piece.Type.Pawn:
					// && binds tighter than ||, so this reads as white reaching rank 8 or black
					// reaching rank 1.
					if(white && toRank == "8" || !white && toRank == "1"){
						List<Piece.Type> list		= new List<Piece.Type>();
						if(moves != null){
							foreach(Move move in moves){
								// Promotion moves share the from-to prefix and carry the piece
								// letter as the fifth character; for example, "e7e8q" adds Queen.
								if(move.ToString().StartsWith(  from.ToString() + to.ToString() )){
									list.Add( Chess.Piece.GetPiece(move.ToString().Substring(4, 1)).type );
								}
							}
						}
						state.promotableTypes		= list.ToArray();
					}else{
						// A diagonal pawn move onto an empty square can only be en passant.
						state.enpassant			= toPiece.type == Piece.Type.Blank && fromColumn != toColumn;
					}
					break;
				case Piece.Type.King:
					// Castling is recognised only as a king moving from the e-file to g or c.
					state.kingSideCasling	= fromColumn == "e" && toColumn == "g";
					state.queenSideCasling	= fromColumn == "e" && toColumn == "c";
					break;
			}


			state.getType			= state.enpassant ? Piece.Type.Pawn : toPiece.OriginType();
			if(state.getType != Piece.Type.Blank ){
				// En passant removes the pawn on the destination file and the origin rank; for
				// example, e5 to d6 removes the pawn on d5.
				state.getCoordinate	= state.enpassant ? new Coordinate(to.x, from.y) : to;
			}

			gameBoard.Next(GetMove(from, to, promotionType));
			state.inCheck			= gameBoard.InCheck();
			List<Move> nextMoves; gameBoard.GenerateMoves(out nextMoves);
			state.checkmate			= state.inCheck && nextMoves.Count == 0;
			gameBoard.Prev();

			return state;
		}

		/// <summary>
		/// Looked up in `moves`, so the answer is current only after GenerateMoves.
		/// </summary>
		public Coordinate[] CanToMoves( Coordinate co ){
			return Coordinate.Tos(moves, co);
		}

		public bool CanMove( Coordinate from ){
			return Array.IndexOf( Coordinate.Froms(moves), from) != -1;
		}
		public bool CanMove( Coordinate from, Coordinate to ){
			return Array.IndexOf( Coordinate.Tos(moves, from), to) != -1;
		}	
		/// <summary>
		/// Converts coordinates to an engine Move by square index, adding the promotion piece only
		/// when one is given.
		/// </summary>
		public static Move GetMove(Coordinate from, Coordinate to, Piece.Type promotionType = Piece.Type.Blank){
			Move move;
			move		= new Move();
			if( promotionType != Piece.Type.Blank ){
				move.Set(from.index, to.index, PieceName.ToInt(promotionType));
			}else{
				move.Set(from.index, to.index);
			}
			return move;
		}


		/// <summary>
		/// Maps a 1-based ply index to its move number: indexes 1 and 2 give move 1, and 3 gives
		/// move 2. Index 0 gives 0, which Notation shows as empty.
		/// </summary>
		public string NotationFromIndex(int index){
			return Notation( (index+1) / 2 );
		}
		public string NotationHeaderFromIndex(int index){
			return NotationHeader( (index+1) / 2 );
		}
		public string NotationWhiteFromIndex(int index){
			return NotationWhite( (index+1) / 2 );
		}
		public string NotationBlackFromIndex(int index){
			return NotationBlack( (index+1) / 2 );
		}
		public string NotationLastFromIndex(int index){
			return NotationLast( (index+1) / 2 );
		}

		/// <summary>
		/// Number of move lines to print: completed pairs, plus a line for an unfinished white move
		/// while play continues. Example: three records in a running game give (3 + 1) / 2 = 2.
		/// </summary>
		public int NotationLimit(){
			return (stateRecords.Count + (IsEnd() ? 0 : 1)) / 2;
		}

		public string NotationHeader(int move){
			return string.Empty + move + ".";
		}

		/// <summary>
		/// Move numbers are 1-based, so white's ply of move n is record 2n-2.
		/// </summary>
		public string NotationWhite(int move){
			--move;
			return stateRecords[move * 2	].notation;
		}

		/// <summary>
		/// Empty until black has replied.
		/// </summary>
		public string NotationBlack(int move){
			--move;
			return stateRecords.Count > move * 2 + 1
				? stateRecords[move * 2 + 1	].notation
				: string.Empty;
		}
		/// <summary>
		/// Shows the record after black's ply of move n only when it is a result record, so a
		/// finished game's score ends its last line.
		/// </summary>
		public string NotationLast(int move){
			--move;
			if( stateRecords.Count <= move * 2 + 2 ) return string.Empty;
			if( !stateRecords[ move * 2 + 2 ].IsEnd() ) return string.Empty;
			return stateRecords[move * 2 + 2].notation;
		}

		public string Notation(int move){
			if(move == 0) return string.Empty;
			return NotationHeader(move) + " "
				+ NotationWhite(move)	+ " "
				+ NotationBlack(move)	+ " "
				+ NotationLast(move);
		}

		public string PGN(){
			string notation = string.Empty;
			for(int i = 0; i <= NotationLimit(); ++i){
				notation += Notation(i) + " ";
			}
			return notation;
		}

		/// <summary>
		/// Accepts moves like "e2e4" or "e7e8q"; the fifth character is read as the promotion piece
		/// letter.
		/// </summary>
		public void Next(string oneMove, bool addList = true){
			if(!(oneMove.Length == 4 || oneMove.Length == 5))	throw new Exception();

			Coordinate[] cos = Coordinate.FromTo(oneMove.Substring(0, 4));
			if(oneMove.Length == 5){
				Next(cos[0], cos[1], Piece.GetPiece( oneMove.Substring(4, 1) ).type, addList );
			}else{
				Next(cos[0], cos[1], addList);
			}
		}

		/// <summary>
		/// When addList is set, records the move with its notation; then updates Position, the
		/// engine board and the turn, in that order. ChangePosition must come before the engine
		/// move because state() plays the move on the engine board and takes it back.
		/// </summary>
		public void Next( Coordinate from, Coordinate to, Piece.Type promotionType, bool addList = true ){
			if(addList){
				State state = this.state(from, to, promotionType);
				stateRecords.Add(state);

				if(moves != null){
					string record		= String.Empty;
					if(state.kingSideCasling){
						record		= "0-0";
					}else if(state.queenSideCasling){
						record		= "0-0-0";
					}else{
						// split[0] and split[1] flag that another legal move of the same piece
						// type reaches the same square from a different file or rank. Example:
						// knights on b1 and f1 both reaching d2 differ in file, giving "Nbd2";
						// rooks on a1 and a5 reaching a3 differ only in rank, giving "R1a3".
						bool[] split= new bool[]{false, false};
						string cur	= state.OneRecord();
						string curd = cur.Substring(2);
						Piece.Type curType = position.BoardPieces.piece(state.from).type;
						foreach(Move move in moves){
							string str = move.ToString();
							if(str == cur) continue;
							// Comparing from the third character on also compares the promotion
							// letter, so different promotions to the same square are not treated
							// as rivals.
							if(str.Substring(2) != curd) continue;
							if(position.BoardPieces.piece(new Coordinate( str.Substring(0, 2) )).type != curType) continue;
							for(int j = 0; j < 2; ++j){
								if(cur[j] != str[j]) split[j] = true;
							}
						}
						// A pawn capture always names its origin file, as in "exd5".
						if(curType == Piece.Type.Pawn && state.isGet) split[0] = true;
						record		+= curType != Piece.Type.Pawn ? PieceName.ToOneLetter( curType ) : string.Empty;
						// At most one disambiguating character is written, and the file is
						// preferred.
						for(int j = 0; j < 2; ++j){
							record	+= split[j] ? cur.Substring(j, 1) : string.Empty;
							if(split[j]) break;
						}
						record		+= state.isGet ? "x" : string.Empty;
						record		+= cur.Substring(2, 2);
						record		+= state.promoted ? "=" + PieceName.ToOneLetter( state.promotionType ) : string.Empty;
						record		+= state.enpassant ? ".e.p" : string.Empty;
						if(state.checkmate){
							record	+= "#";
						}else if(state.inCheck){
							record	+= "+";
						}
					}
					state.record = record;
				}
			}
			ChangePosition( from, to, promotionType );
			gameBoard.Next( GetMove( from, to, promotionType ) );
			whiteTurn		= !whiteTurn;
		}

		public void Next( Coordinate from, Coordinate to, bool addList = true){
			Next( from, to, Piece.Type.Blank, addList );
		}

		/// <summary>
		/// Refreshes `moves` for the side to move and ends the game if the position is finished.
		/// Callers need this before each Next so that notation and end detection see the current
		/// position.
		/// </summary>
		public void GenerateMoves(){
			gameBoard.GenerateMoves(out moves);

			Result result = WhiteResult();

			if(result != null){
				End(result);
			}
		}

		/// <summary>
		/// The opponent's lost pieces, which are the pieces side `w` has captured.
		/// </summary>
		public LostPieces GetPieceCounts(bool w){
			return position.lostPieces(!w);
		}

		/// <summary>
		/// Mirrors the move onto Position. It recomputes the State, so it must run while both
		/// boards are still at the position before the move.
		/// </summary>
		void ChangePosition(Coordinate from, Coordinate to, Piece.Type promotionType){
			State state = this.state(from, to, promotionType);
			// The piece changes type in place before it moves, so it arrives as the new type and
			// keeps its promoted flag.
			if(state.promoted){
				position.BoardPieces.piece(from).Promote(promotionType);
			}
			if(state.isGet){
				// The captured piece joins the list of the side not to move and is removed from
				// getCoordinate before the mover arrives, which matters for en passant.
				position.lostPieces(!whiteTurn).Add( position.BoardPieces.piece( state.getCoordinate ) );
				position.BoardPieces.RemovePiece( state.getCoordinate );
			}
			if(state.castling){
				position.BoardPieces.MovePiece( state.CaslingKingCoordinates() );
				position.BoardPieces.MovePiece( state.CaslingRookCoordinates() );
			}else{
				position.BoardPieces.MovePiece( from, to );
			}
		}

	}

}
