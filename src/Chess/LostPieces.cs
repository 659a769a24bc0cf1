/*
 * Tallies pieces a side has lost by their origin type and turns the tally into a material score or
 * a short text.
 */
using System;
using System.Collections.Generic;

namespace Chess
{
	public class LostPieces
	{
		private bool white;
        private Dictionary<Piece.Type, int> counts = new Dictionary<Piece.Type, int>();

        public LostPieces( bool white )
		{
			this.white = white;
		}
	
        public void Add( Piece piece )
        {
            Add( piece.OriginType() );
        }

        public void Add( Piece.Type type )
        {
        	if( !counts.ContainsKey( type ) )
        	{
        		// Unseen types start at zero before the increment, so the first Add gives 1.
        		counts[type] = 0;
        	}
        	counts[type]++;
        }

        /// <summary>
        /// Kings are not summed because ToPoint throws for them; two pawns and a rook lost give 2 +
        /// 5 = 7.
        /// </summary>
        public int Point()
        {
        	var point = 0;
        	var types = new []{
        		Piece.Type.Pawn, Piece.Type.Bishop, Piece.Type.Knight, Piece.Type.Rook, Piece.Type.Queen
        	};
        	foreach( var type in types )
        	{
        		point += type.ToPoint() * Count( type );
        	}
        	return point;
        }

        /// <summary>
        /// An unseen type is stored as zero and returns 0.
        /// </summary>
        public int Count( Piece.Type type )
        {
        	if( !counts.ContainsKey( type ) )
        	{
        		counts[type] = 0;
        	}
        	return counts[type];
        }

        /// <summary>
        /// Pawn, knight, bishop, rook, queen counts each preceded by a colon, for example
        /// ":2:0:1:0:0".
        /// </summary>
        public override string ToString()
        {
        	var concat = string.Empty;
        	
        	var col = new []{
				Piece.Type.Pawn,
				Piece.Type.Knight,
				Piece.Type.Bishop,
				Piece.Type.Rook,
				Piece.Type.Queen
			};
			
			foreach( var type in col )
			{
				concat += ":" + Count( type );
			}
			
			return concat;
        }

	}
}
