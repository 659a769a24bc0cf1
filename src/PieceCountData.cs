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

	public UILabel TypeLabel( Piece.Type type ) {
		
		switch( type ) {
		case Piece.Type.Pawn:
			return PawnLabel;
		case Piece.Type.Bishop:
			return BishopLabel;
		case Piece.Type.Knight:
			return KnightLabel;
		case Piece.Type.Rook:
			return RookLabel;
		case Piece.Type.Queen:
			return QueenLabel;
		default:
			return null;
		}
		
	}
	
	public void SetTotalCount( int count ) {
		NGUIExtension.CountEffect( TotalPointLabel.gameObject );
		TotalPointLabel.text = count.ToString();
	}
	
	public void SetTypeCount( Piece.Type type, int count ) {
		
		NGUIExtension.CountEffect( TypeLabel(type).gameObject );
		TypeLabel(type).text = count.ToString();
	}
	
	public void Reset( LostPieces lostPiece ) {
		foreach( var type in new Piece.Type[] { Piece.Type.Pawn, Piece.Type.Bishop, Piece.Type.Rook, Piece.Type.Knight, Piece.Type.Queen } ) {
			TypeLabel(type).text = string.Empty + lostPiece.Count(type);
		}
		
		SetTotalCount( lostPiece.Point() );
	}
}
