/*
 * Represents one chess piece by type and colour, converts between one-letter codes and pieces, and
 * lets a pawn be promoted while remembering it started as a pawn.
 */
using System;

namespace Chess{
	public class Piece{
		public enum Type{
			Blank	= 0,
			Pawn	= 1,
			Rook	= 2,
			Knight	= 3,
			Bishop	= 4,
			Queen	= 5,
			King	= 6,
		}
		public Piece(Type type, bool white){
			this.promoted	= false;
			this.white		= white;
			this.type		= type;
		}

		public static Type typeFromString(string letter){ return GetPiece(letter).type; }

		public bool promoted		{ get; private set; }

		public bool white			{ get; private set; }

		public Type type			{ get; private set; }

		public void Promote(Type type){
			this.promoted	= true;
			this.type		= type;
		}
		/// <summary>
		/// A promoted piece reports Pawn, so capturing it is scored as losing a pawn.
		/// </summary>
		public Type OriginType(){
			return promoted ? Type.Pawn : this.type;
		}

		public static Piece GetPiece(char letter){ return GetPiece(letter.ToString()); }
		/// <summary>
		/// Upper-case letters are white and lower-case letters black; "." gives a Blank piece that
		/// counts as white because it has no case. Strings that are not one character long, and any
		/// other letter, throw.
		/// </summary>
		public static Piece GetPiece(string letter){
			if( letter.Length != 1 ) throw new Exception();
			string upperLetter	= letter.ToUpper();

			bool white			= letter == upperLetter;
			Type type			= Type.Blank;
			switch(upperLetter){
				case "P": type = Type.Pawn;		break;
				case "R": type = Type.Rook;		break;
				case "N": type = Type.Knight;	break;
				case "B": type = Type.Bishop;	break;
				case "K": type = Type.King;		break;
				case "Q": type = Type.Queen;	break;
				case ".": type = Type.Blank;	break;
				default: throw new Exception();
			}
			return new Piece(type, white);
		}

		public override string ToString(){
			return ToOneLetter();
		}

		public string ToOneLetter(){
			string r = PieceName.ToOneLetter(type);
			return white ? r.ToUpper() : r.ToLower();
		}
	}
}
