/*
 * Holds the board layout and each side's captured pieces. A position is read from a 64-letter grid
 * written from rank 8 down, either given directly or expanded from a FEN board field. SetPieces
 * flips the grid into index order, places the pieces, and derives the captured pieces by
 * subtracting what is on the board from the standard starting set.
 */
using System;
using System.Collections.Generic;

namespace Chess{
	public class Position{
		public LostPieces WhiteLostPieces		= new LostPieces(true);
		public LostPieces BlackLostPieces		= new LostPieces(false);
		public BoardPieces BoardPieces			= new BoardPieces();

		public Position(string letters){ SetPieces(letters); }
		public Position()				{ SetPieces( DefautPieces() ); }

		/// <summary>
		/// 64 letters, first text row first, with "." for empty squares.
		/// </summary>
		public static string DefautPieces(){ return
			"rnbqkbnrpppppppp................................PPPPPPPPRNBQKBNR";
		}

		/// <summary>
		/// Only the board field is used, and digits expand to that many dots; for example, "4P3"
		/// becomes "....P...".
		/// </summary>
		public static Position PositionFromFen( string fen ){
			string[] strs			= fen.Split(' ');
			string board			= strs[0];

			board					= board.Replace("/", string.Empty);

			string letters			= string.Empty;
			for(int i = 0; i < board.Length; ++i){
				int emptyCount		= 0;
				if( int.TryParse(board[i].ToString(), out emptyCount) ){
					for(int j = 0; j < emptyCount; ++j)	letters += ".";
				}else{
					letters			+= board[i].ToString();
				}
			}
			return new Position(letters);
		}

		/// <summary>
		/// Starting count of each type per colour, keyed by type and then by white; SetPieces
		/// counts down from it.
		/// </summary>
		public static Dictionary<Piece.Type, Dictionary<bool, int>> AllPieceCounts(){
			Dictionary<Piece.Type, Dictionary<bool, int>> allPiecess = new Dictionary<Piece.Type, Dictionary<bool, int>>();
			allPiecess[Piece.Type.Pawn] = new Dictionary<bool, int>(){
				{true, 8},{false, 8},
			};
			allPiecess[Piece.Type.Rook] = new Dictionary<bool, int>(){
				{true, 2},{false, 2},
			};
			allPiecess[Piece.Type.Knight] = new Dictionary<bool, int>(){
				{true, 2},{false, 2},
			};
			allPiecess[Piece.Type.Bishop] = new Dictionary<bool, int>(){
				{true, 2},{false, 2},
			};
			allPiecess[Piece.Type.Queen] = new Dictionary<bool, int>(){
				{true, 1},{false, 1},
			};
			allPiecess[Piece.Type.King] = new Dictionary<bool, int>(){
				{true, 1},{false, 1},
			};
			allPiecess[Piece.Type.Blank] = new Dictionary<bool, int>(){
				{true, 0},{false, 0},
			};
			return allPiecess;
		}

		/// <summary>
		/// The 64 piece letters in index order, then the black and white lost pieces.
		/// </summary>
		public override string ToString(){
			string str		= string.Empty;
			for(int i = 0; i < 64; ++i){
				str			+= BoardPieces.piece(new Coordinate(i)).ToString();
			}
			str				+= " " + lostPieces(false) + " " + lostPieces(true);
			return str;
		}

		public LostPieces lostPieces( bool white ){ return white ? WhiteLostPieces : BlackLostPieces; }

		/// <summary>
		/// Each count left above zero adds that many pieces of the type to that side's lost list.
		/// Counts pushed below zero add nothing: a promoted extra queen, or the Blank pieces from
		/// empty squares. A promoted pawn therefore shows as a lost pawn. The lists are appended
		/// to, not cleared.
		/// </summary>
		public void SetPieces( Piece[] pieces ){
			if(pieces.Length != 64) throw new Exception();
			Dictionary<Piece.Type, Dictionary<bool, int>> allPiecess = AllPieceCounts();

			for(int i = 0; i < 64; ++i){
				Piece piece		= pieces[i];
				if(piece == null) continue;
				BoardPieces.SetPiece(piece, new Coordinate(i));
				allPiecess[piece.type][piece.white]--;
			}

			foreach(KeyValuePair<Piece.Type, Dictionary<bool, int>> pairA in allPiecess){
				foreach(bool white in new bool[]{true, false}){
					for(int i = 0; i < pairA.Value[white]; ++i){
						lostPieces( white ).Add( pairA.Key );
					}
				}
			}
		}
		/// <summary>
		/// Spaces and line breaks are stripped first, so a grid may be written as eight lines.
		/// Index row i is filled from text row 7-i, so the first letter of the last text row lands
		/// at index 0.
		/// </summary>
		public void SetPieces(string letters){
			letters			= letters.Replace( "\n", string.Empty );
			letters			= letters.Replace( " ", string.Empty );
			
			if(letters.Length != 64) throw new Exception();
			Piece[] pieceA		= new Piece[64];
			for(int i = 0; i < 8; ++i){
				for(int j = 0; j < 8; ++j){
					pieceA[i*8 + j]	= Piece.GetPiece( letters[(7-i) * 8 + j] );
				}
			}
			
			SetPieces(pieceA);
		}
	}
}
