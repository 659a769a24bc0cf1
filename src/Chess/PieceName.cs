/*
 * Extension methods mapping Piece.Type to a material value, a sort rank, a one-letter symbol and a
 * padded name.
 */
using System;

namespace Chess
{
    public static class PieceName
    {
        /// <summary>
        /// Usual material values; King, Blank and any other type throw, so callers must filter them
        /// out.
        /// </summary>
        public static int ToPoint( this Piece.Type type )
        {
        	switch( type )
        	{
        		case Piece.Type.Pawn:
        			return 1;
        		case Piece.Type.Rook:
        			return 5;
        		case Piece.Type.Knight:
        			return 3;
        		case Piece.Type.Bishop:
        			return 3;
        		case Piece.Type.Queen:
        			return 9;
        		default:
        			throw new Exception();
        	}
        }
        
        /// <summary>
        /// King ranks 0 and Queen 1 up to Pawn 5; every other type, Blank included, gets 6 so it
        /// sorts last.
        /// </summary>
        public static int ToInt( this Piece.Type type )
        {
        	switch( type )
        	{
				case Piece.Type.Pawn:
					return 5;
				case Piece.Type.Rook:
					return 2;
				case Piece.Type.Knight:
					return 4;
				case Piece.Type.Bishop:
					return 3;
				case Piece.Type.Queen:
					return 1;
				case Piece.Type.King:
					return 0;
				default:
					return 6;	
        	}
        }

        /// <summary>
        /// Knight is "N" so it differs from King; Blank is "." and an unlisted type gives an empty
        /// string.
        /// </summary>
        public static string ToOneLetter( this Piece.Type type )
        {
            string name = string.Empty;
            switch(type)
            {
                case Piece.Type.Pawn:   name += "P"; break;
                case Piece.Type.Rook:   name += "R"; break;
                case Piece.Type.Knight: name += "N"; break;
                case Piece.Type.Bishop: name += "B"; break;
                case Piece.Type.Queen:  name += "Q"; break;
                case Piece.Type.King:   name += "K"; break;
                case Piece.Type.Blank:  name += "."; break;
            }
            return name;
        }

        /// <summary>
        /// Each name is padded to six characters so names line up in fixed-width text such as Board
        /// object names.
        /// </summary>
        public static string name( this Piece.Type type )
        {
            string name = string.Empty;
            switch(type)
            {
                case Piece.Type.Pawn:   name += "Pawn  "; break;
                case Piece.Type.Rook:   name += "Rook  "; break;
                case Piece.Type.Knight: name += "Knight"; break;
                case Piece.Type.Bishop: name += "Bishop"; break;
                case Piece.Type.Queen:  name += "Queen "; break;
                case Piece.Type.King:   name += "King  "; break;
                case Piece.Type.Blank:  name += "Blank "; break;
            }
            return name;
        }
    }
}
