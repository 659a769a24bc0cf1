/*
 * Shows one side's captured-piece tally: one label each for pawn, rook, knight, bishop and queen,
 * plus a total point label. Counts can be rebuilt in one pass from a LostPieces record or updated
 * one type at a time with a count effect.
 */
using UnityEngine;
using Chess;

public class PieceCountData : MonoBehaviour {
	[SerializeField]
	UILabel PawnLabel;
	[SerializeField]
	UILabel RookLabel;
	[SerializeField]
	UILabel KnightLabel;
	[SerializeField]
	UILabel BishopLabel;
	[SerializeField]
	UILabel QueenLabel;
	[SerializeField]
	UILabel TotalPointLabel;
	
	
	/// <summary>
	/// Only the five type labels are recolored; the total label keeps its color.
	/// </summary>
	public void SetLabelColor( Color color ) {
		foreach( var label in new UILabel[] { PawnLabel, RookLabel, KnightLabel, BishopLabel, QueenLabel } ) {
			label.color = color;
		}
	}
	
	public void Reset() {
		foreach( var label in new UILabel[] { PawnLabel, RookLabel, KnightLabel, BishopLabel, QueenLabel, TotalPointLabel } ) {
			label.text = "0";
		}
	}

	/// <summary>
	/// King or any other type returns null, so SetTypeCount accepts only the five listed types.
	/// </summary>
	public UILabel TypeLabel( Chess.Piece.Type type ) {
		
		switch( type ) {
		case Chess.Piece.Type.Pawn:
			return PawnLabel;
		case Chess.Piece.Type.Bishop:
			return BishopLabel;
		case Chess.Piece.Type.Knight:
			return KnightLabel;
		case Chess.Piece.Type.Rook:
			return RookLabel;
		case Chess.Piece.Type.Queen:
			return QueenLabel;
		default:
			return null;
		}
		
	}
	
	public void SetTotalCount( int count ) {
		NGUIExtension.CountEffect( TotalPointLabel.gameObject );
		TotalPointLabel.text = count.ToString();
	}
	
	public void SetTypeCount( Chess.Piece.Type type, int count ) {
		
		// The label is looked up twice; both lookups return the same label for a given type.
		NGUIExtension.CountEffect( TypeLabel(type).gameObject );
		TypeLabel(type).text = count.ToString();
	}
	
	/// <summary>
	/// Type labels are rewritten without the count effect. The total still goes through
	/// SetTotalCount, so it plays its effect.
	/// </summary>
	public void Reset( LostPieces lostPiece ) {
		foreach( var type in new Chess.Piece.Type[] { Chess.Piece.Type.Pawn, Chess.Piece.Type.Bishop, Chess.Piece.Type.Rook, Chess.Piece.Type.Knight, Chess.Piece.Type.Queen } ) {
			TypeLabel(type).text = string.Empty + lostPiece.Count(type);
		}
		
		SetTotalCount( lostPiece.Point() );
	}
}
