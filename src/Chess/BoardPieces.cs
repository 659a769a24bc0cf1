/*
 * Board model that keeps one Piece per square in a flat array indexed by Coordinate.index. Moving
 * overwrites the destination with the source piece and puts a new blank at the source, returning
 * whatever was on the destination.
 */
using System;

namespace Chess
{
	public class BoardPieces
	{
		private Piece[] pieces = new Piece[ 64 ];

		public BoardPieces()
		{
		}

		public Piece piece( Coordinate co )
		{
			return pieces[co.index];
		}

        public void SetPiece( Piece piece, Coordinate co )
        {
        	pieces[ co.index ] = piece;
        }

        /// <summary>
        /// Returns the piece that was on the square and leaves a new white blank there.
        /// </summary>
        public Piece RemovePiece( Coordinate co )
        {
        	var removedPiece = piece( co );
        	SetPiece( new Piece( Piece.Type.Blank, true ), co );
        	return removedPiece;
        }

        public Piece MovePiece( Coordinate[] fromto )
        {
        	return MovePiece( fromto[0], fromto[1] );
        }

        /// <summary>
        /// The returned piece is what was captured, or a blank if the destination was empty.
        /// </summary>
        public Piece MovePiece( Coordinate from, Coordinate to )
        {
            var removedPiece = piece( to );
            SetPiece( piece( from ), to );
            RemovePiece( from );

            return removedPiece;
        }
	}
}
