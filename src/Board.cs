/*
 * Draws a chess board as 64 piece objects, one per square with blanks included, held in a flat
 * array indexed through DisplayCoordinate so the layout can be flipped between white and black at
 * the front. Presses and drags arrive from Piece and become a tap or drag selection held in
 * tapPiece or dragPiece; each selection or move is first checked with eventDelegate before Move
 * swaps two objects and reports DidBoardMove. Update, which also runs in the editor, creates the
 * Pieces and Cells containers on demand, builds the starting position once, and relays out every
 * piece whenever isFrontWhite changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Chess;

[ExecuteInEditMode]
public class Board : MonoBehaviour {
	[SerializeField]
	private float Height, Width;

	[SerializeField]
	private GameObject cellPrefab;

	[SerializeField]
	private GameObject piecePrefab;

	[SerializeField]
	public BoardEffect boardEffect;

	/// <summary>
	/// Effect instances created by SetBoardEffect for each side; SwitchBoardEffect copies their
	/// prefab lists into boardEffect, which is the one that actually shows effects.
	/// </summary>
	[SerializeField]
	public BoardEffect w_boardEffect;

	[SerializeField]
	public BoardEffect b_boardEffect;


	/*
	エフェクト生成用。
	*/
	[SerializeField]
	public GameObject boardEvent;

	public BoardEventDelegate eventDelegate;

	private Piece tapPiece, dragPiece;
	[SerializeField]
	private GameObject pieceParent, cellBaseParent;
	[SerializeField]
	private GameObject numberColPrefab;
	[SerializeField]
	private GameObject numberRowPrefab;
	[SerializeField]
	private GameObject numberParent;
	[SerializeField]
	private UISprite boardSprite;
	private UIAtlas atlas;
	
	/// <summary>
	/// Public orientation switch; _isFrontWhite holds the value last applied so Update calls
	/// ReorderGamePosition once per change, not every frame.
	/// </summary>
	public bool isFrontWhite = true;
	private bool _isFrontWhite = true;

	/// <summary>
	/// One object per square, blanks included, indexed by DisplayCoordinate.index; Move swaps
	/// entries so each slot always holds the object drawn on that square.
	/// </summary>
	[SerializeField]
	private GameObject[] pieces = new GameObject[ 64 ];
	/// <summary>
	/// Copies of captured pieces, kept in the slot of the square they were captured on until
	/// RemovePiece fades them out.
	/// </summary>
	private GameObject[] deadPieces = new GameObject[ 64 ];

	/// <summary>
	/// Slots 0 to 7 hold the rank labels and slots 8 to 15 the file labels built by SetNumberCell.
	/// </summary>
	private GameObject[] numberCells = new GameObject[ 16 ];

	private Dictionary<string, string> EffectSrcMap = new Dictionary<string, string>(){
		{"00", "Prefabs/Effect/00/00Effect"},
		{"01", "Prefabs/Effect/01/01Effect"}
	};

	/// <summary>
	/// Does nothing until an atlas has been given through the overload below; after that it is
	/// reapplied by ResetGamePosition so newly built pieces get it too.
	/// </summary>
	public void SetAtlas()
	{
		if( atlas == null )
		{
			return;
		}
		boardSprite.atlas = atlas;
		foreach( var go in pieces )
		{
			go.GetComponent<Piece>().SetAtlas( atlas );
		}
	}

	public void SetAtlas( UIAtlas atlas )
	{
		this.atlas = atlas;
		SetAtlas();
	}

	/// <summary>
	/// Missing, empty or unknown keys fall back to the "00" path; for example "01" gives the 01
	/// prefab and "02" gives the 00 prefab.
	/// </summary>
	private string ConvertValueToEffectSrc(string param) {
		var res = "Prefabs/Effect/00/00Effect";
		if (!string.IsNullOrEmpty(param) && EffectSrcMap.ContainsKey(param)) {
			res = EffectSrcMap[param];
		}
		return res;
	}

	/// <summary>
	/// Each call instantiates a new effect per side under boardEvent, zeroes its local position and
	/// resets its scale, and keeps its BoardEffect so SwitchBoardEffect can borrow its prefab list.
	/// </summary>
	public void SetBoardEffect(string wfxpath, string bfxpath) 
	{
		/*WhiteEffect*/
		var effect = ConvertValueToEffectSrc(wfxpath);
		if( !string.IsNullOrEmpty(effect) ) {

			GameObject w_fieldEffect = (GameObject)Instantiate(Resources.Load(effect), new Vector3(0, 0, 0), Quaternion.identity);

			w_fieldEffect.transform.parent = boardEvent.transform;
			w_fieldEffect.transform.localScale =  Vector3.one;
			w_fieldEffect.transform.localPosition = Vector3.zero;

			w_boardEffect = w_fieldEffect.GetComponent<BoardEffect>();

		}

		var b_effect = ConvertValueToEffectSrc(bfxpath);
		if( !string.IsNullOrEmpty(b_effect) ) {
			
			GameObject b_fieldEffect = (GameObject)Instantiate(Resources.Load(b_effect), new Vector3(0, 0, 0), Quaternion.identity);
			
			b_fieldEffect.transform.parent = boardEvent.transform;
			b_fieldEffect.transform.localScale =  Vector3.one;
			b_fieldEffect.transform.localPosition = Vector3.zero;
			
			b_boardEffect = b_fieldEffect.GetComponent<BoardEffect>();
			
		}
	}


	/// <summary>
	/// Copies the side to move's prefab list into the shared boardEffect, keeping its current list
	/// when that side has no effect, then refreshes it.
	/// </summary>
	public void SwitchBoardEffect(bool isWhiteTurn,int step)
	{
		if( isWhiteTurn ){
			boardEffect._effectPrefabs = w_boardEffect != null ? w_boardEffect._effectPrefabs : boardEffect._effectPrefabs;
		}
		else
		{
			boardEffect._effectPrefabs = b_boardEffect != null ? b_boardEffect._effectPrefabs : boardEffect._effectPrefabs;
		}
		boardEffect.RefreshEffect();
	}
	
	private void DebugLog( string methodName )
	{
		var log = methodName +" "+ ( tapPiece ? "tap " : string.Empty ) + ( dragPiece ? "drag" : string.Empty );
	}

	/// <summary>
	/// Turns input on or off for the board and for every live and captured piece; empty slots are
	/// skipped.
	/// </summary>
	public void SetInteractionEnabled( bool e )
	{
		GetComponent<Collider>().enabled = e;
		foreach( var go in pieces )
		{
			if( go != null ) go.GetComponent<Collider>().enabled = e;
		}
		foreach( var go in deadPieces )
		{
			if( go != null ) go.GetComponent<Collider>().enabled = e;
		}
	}

	/// <summary>
	/// Places the effect at the centre of the square for the current orientation and returns the id
	/// that DismissBoardEffect(int) takes.
	/// </summary>
	public int ShowBoardEffect( BoardEffect.Type type, Coordinate co )
	{
		return boardEffect.Set( type, centerPosition(co) );
	}

	/// <summary>
	/// Drag is ended before tap so a dragged piece is tweened back to its square first; each step
	/// notifies the delegate only if that state was active.
	/// </summary>
	public void CancelBoardInteractionState()
	{
		EndDragIfDragging();
		EndTapIfTap();
	}

	public bool DismissBoardEffect( int id )
	{
		return boardEffect.Erase ( id );
	}

	public bool DismissBoardEffect( BoardEffect.Type type )
	{
		return boardEffect.Erase ( type, -1 );
	}
	
	/// <summary>
	/// setFirst is read before the Pieces container is created, so ResetGamePosition runs only on
	/// the frame that container is made, on start or after it was destroyed.
	/// </summary>
	void Update()
	{
		var setFirst = ( pieceParent == null );
		SetEmptyGameObjectUnlessExsit( ref pieceParent, "Pieces" );
		SetEmptyGameObjectUnlessExsit( ref cellBaseParent, "Cells" );

		if( setFirst )
		{
			ResetGamePosition();
		}

		if( _isFrontWhite != isFrontWhite )
		{
			ReorderGamePosition();
			_isFrontWhite = isFrontWhite;
		}
	}

	/// <summary>
	/// Existing objects are left alone; a missing one is replaced by an empty object named after
	/// the given name and passed through NormalizeTransform with this board.
	/// </summary>
	private void SetEmptyGameObjectUnlessExsit( ref GameObject variable, string name )
	{
		if( variable == null )
		{
			variable = new GameObject();
			variable.NormalizeTransform(gameObject);
			variable.name = name;
		}
	}

	private void OnDrop(GameObject drag) {
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
		EndDragIfDragging ();
	}

	/// <summary>
	/// On press, a square the delegate allows moving from gets its UIDragDropItem enabled, which
	/// StartDrag requires; otherwise dragging is blocked. A press while a drag is active cancels
	/// everything and throws.
	/// </summary>
	public void OnPressPiece (Piece piece, bool isDown) {
		this.DebugLog (MethodBase.GetCurrentMethod ().Name + isDown);
		if (isDown) {
			if( IsDrag() )
			{
				CancelBoardInteractionState();
				throw new Exception ();
			}
			var sourceCoord = coordinate (piece);
			if (eventDelegate != null && eventDelegate.CanBoardMove (sourceCoord)) {
				var d = piece.GetComponent<UIDragDropItem> ();
				d.enabled = true;
				// Only a fresh selection is highlighted and reported; with a tap pending, this
				// press is the second tap that picks the destination.
				if (!IsTap ()) {
					piece.SetSelect (true);
					eventDelegate.DidBoardSelect (sourceCoord);
				}
			} else {
				var d = piece.GetComponent<UIDragDropItem> ();
				d.enabled = false;
			}
			
		} else {
			// On release, the destination is read from where the piece now sits: the drop point
			// after a drag, or its own square after a plain tap.
			var destinationCoord = coordinate (piece.transform.localPosition);
			if (IsDrag ()) {
				
				var sourceCoord = coordinate (piece);

				if ( eventDelegate != null && eventDelegate.CanBoardMove (sourceCoord, destinationCoord)) {
					Move (sourceCoord, destinationCoord);
				} else {
					CancelBoardInteractionState ();
				}
				
			} else {
				
				
				var destinationCoordinate = coordinate (piece.transform.localPosition);
				
				// Second tap: tapPiece is the source and the released piece marks the destination,
				// so tapping e2 then e4 asks to move e2 to e4.
				if (IsTap ()) {
					var sourceCoordinate = coordinate (tapPiece);
					
					if (eventDelegate != null && eventDelegate.CanBoardMove (sourceCoordinate, destinationCoordinate)) {
						Move (sourceCoordinate, destinationCoordinate);
					} else {
						CancelBoardInteractionState ();
					}
				} else {
					// First tap: the piece is held as tapPiece only if its own square may be moved
					// from.
					if (eventDelegate != null && eventDelegate.CanBoardMove (destinationCoordinate)) {
						StartTap (piece);
					} else {
						CancelBoardInteractionState ();
					}
				}
			}
		}
	}

	public void OnClickPiece( Piece piece )
	{
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
	}

	public void OnDropPiece( Piece dragPiece, Piece dropPiece )
	{
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
		CancelBoardInteractionState ();
	}

	/// <summary>
	/// Called for every drag update; StartDrag just reassigns the same piece each time.
	/// </summary>
	public void OnDragPiece( Piece piece, Vector2 delta )
	{
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
		StartDrag (piece);
	}

	public bool IsTap()
	{
		return tapPiece != null;
	}

	public void StartTap( Piece piece )
	{
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
		tapPiece = piece;
		tapPiece.SetSelect( true );
	}

	public void EndTapIfTap()
	{
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
		if( !IsTap() ) return;
		tapPiece.SetSelect( false );
		tapPiece = null;
		eventDelegate.DidBoardCancelSelect ();
	}

	public bool IsDrag()
	{
		return dragPiece != null;
	}

	public void StartDrag( Piece piece )
	{
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
		// Ignored when OnPressPiece disabled the drag item because the square may not be moved
		// from.
		if( !piece.GetComponent<UIDragDropItem>().enabled ) return;
		dragPiece = piece;
		piece.SetSelect( true );
	}

	public void EndDragIfDragging()
	{
		this.DebugLog (MethodBase.GetCurrentMethod ().Name);
		if( !IsDrag() ) return;
		dragPiece.SetSelect( false );
		// Tweens the piece back to the square its array slot says it occupies, undoing the drag
		// offset.
		BackPiece (dragPiece);
		dragPiece = null;
		eventDelegate.DidBoardCancelSelect ();
	}

	private DisplayCoordinate displayCoordinate( Coordinate co )
	{
		return new DisplayCoordinate( co, isFrontWhite );
	}

	/// <summary>
	/// Reads the array slot for the square under the current orientation.
	/// </summary>
	public Piece piece( Coordinate coordinate )
	{
		var dc = displayCoordinate( coordinate );
		var go = pieces [ dc.index ];
		return go.GetComponent<Piece> ();
	}

	public bool CanSelect( Coordinate co )
	{
		return false;
	}

	/// <summary>
	/// The destination object is never destroyed: a capture leaves a collider-less copy, with its
	/// CaissaMoveEffect components removed, in deadPieces and turns the destination object blank.
	/// The two objects then tween to each other's squares and swap slots, so after e2 to e4 the
	/// pawn object sits in the e4 slot and a blank in the e2 slot. Tap and drag are cleared without
	/// calling DidBoardCancelSelect; canDelegateEvent false also skips DidBoardMove.
	/// </summary>
	public void Move (Coordinate p, Coordinate c, bool canDelegateEvent = true, bool manual = false) {

		var pd = displayCoordinate( p );
		var cd = displayCoordinate( c );
		var movePiece = piece( pd );
		var capturePiece = piece( cd );

		if( capturePiece.type != Chess.Piece.Type.Blank )
		{
			var deadPiece = NGUIUtility.InstantiateSameHierarychy(capturePiece.gameObject).GetComponent<Piece>();
			var deadChildren = deadPiece.GetComponentsInChildren<CaissaMoveEffect>();
			foreach( var child in deadChildren )
			{
				DestroyImmediate(child);
			}


			deadPieces[cd.index] = deadPiece.gameObject;
			deadPiece.Disable();
			
			capturePiece.type = Chess.Piece.Type.Blank;
		}
		
		MovePiece( movePiece, cd );
		MovePiece( capturePiece, pd );
		movePiece.SetSelect( false );
		capturePiece.SetSelect( false );

		var tmp = pieces[ pd.index ];
		pieces[ pd.index ] = pieces[ cd.index ];
		pieces[ cd.index ] = tmp;

		dragPiece = null;
		tapPiece  = null;

		if( eventDelegate != null && canDelegateEvent )
		{
			eventDelegate.DidBoardMove (pd, cd, manual);
		}
	}

	/// <summary>
	/// pc[0] is the source and pc[1] the destination.
	/// </summary>
	public void Move( Coordinate[] pc, bool canDelegateEvent = true, bool manual = false )
	{
		Move( pc[0], pc[1], canDelegateEvent, manual );
	}

	private void MovePiece( Piece piece, Coordinate coordinate )
	{
		piece.Move( centerPosition( coordinate ) );
	}

	private void MovePiece( Coordinate from, Coordinate to )
	{
		MovePiece ( piece(from), to );
	}

	private void BackPiece( Piece piece )
	{
		MovePiece ( piece, coordinate(piece) );
	}

	/// <summary>
	/// A captured copy on that square is removed first; otherwise the live piece fades. The copy is
	/// destroyed, or the live piece blanked, only after Dismiss's fade, but the deadPieces slot is
	/// cleared at once.
	/// </summary>
	public void RemovePiece( Coordinate c )
	{
		var co = displayCoordinate (c);
		var isDeadPiece = deadPieces[co.index] != null;
		var piece = (isDeadPiece ? deadPieces : pieces)[co.index].GetComponent<Piece>();
		piece.Dismiss(delegate {
			if( isDeadPiece ) Destroy(piece.gameObject);
			else piece.type = Chess.Piece.Type.Blank;
		});
		if( isDeadPiece ) deadPieces[co.index] = null;
	}

	/// <summary>
	/// Destroys only live pieces; captured copies in deadPieces are left.
	/// </summary>
	public void DestroyAllGamePosition()
	{
		for( int i = 0; i < 64; ++i )
		{
			var go = pieces[i];
			if( go == null ) continue;
			DestroyImmediate( go.gameObject );
			pieces[i] = null;
		}
	}

	public void ResetGamePosition()
	{
		ResetGamePosition( new Chess.Position() );
	}

	/// <summary>
	/// Order matters: old objects go first, new ones are created into the cleared array, then laid
	/// out for the orientation and given the atlas.
	/// </summary>
	public void ResetGamePosition( Chess.Position position )
	{
		DestroyAllGamePosition();

		SetGamePosition( position );
		
		ReorderGamePosition();
		SetAtlas ();
	}

	/// <summary>
	/// Label positions always use white-front display squares along column 0 and row 0, while the
	/// text flips: with black at the front, i = 0 reads "8" and "h" instead of "1" and "a".
	/// </summary>
	public void SetNumberCell()
	{
		for( int i = 0; i < 16; ++i )
		{
			if( numberCells[i] != null )
			{
				Destroy ( numberCells[i] );
			}
		}
		for( int i = 0; i < 8; ++i )
		{
			var co = DisplayCoordinate.FromDisplayXY(0, i, true);
			var go = NGUIUtility.InstantiateAndNormalizeTransform (numberColPrefab, numberParent, new Vector3 (0, 0, 1));
			go.GetComponentInChildren<UILabel> ().text = "" + (isFrontWhite ? i+1 : 8-i);
			go.transform.localPosition = CellPosition(co, 1.0f);
			numberCells[i] = go;
		}
		for( int i = 0; i < 8; ++i )
		{
			var co = DisplayCoordinate.FromDisplayXY(i, 0, true);
			var go = NGUIUtility.InstantiateAndNormalizeTransform (numberRowPrefab, numberParent, new Vector3 (0, 0, 1));
			go.GetComponentInChildren<UILabel> ().text = "abcdefgh".Substring(isFrontWhite ? i : 7 - i, 1);
			go.transform.localPosition = CellPosition(co, 1.0f);
			numberCells[8 + i] = go;
		}
	}

	/// <summary>
	/// Creates 64 objects, one per square, blanks included, reading each square's piece from the
	/// model with the same orientation used for the slot index.
	/// </summary>
	public void SetGamePosition( Chess.Position position )
	{
		for( var x = 0; x < 8; ++x )
		{
			for( var y = 0; y < 8; ++y )
			{
				var co = new DisplayCoordinate( x, y, isFrontWhite );
				var piece = position.BoardPieces.piece( co );
				var go = NGUIUtility.InstantiateAndNormalizeTransform (piecePrefab, pieceParent, new Vector3(0, 0, 1));
				var p = go.GetComponent<Piece>();
				p.SetPiece( piece );
				p.SetSize( CellWidth(), CellHeight() );
				p.SetBoard( this );
				pieces[ co.index ] = go;
			}
		}
		// Clears any later slot that holds the same object as an earlier one, so no object sits in
		// two slots.
		for( var i = 0; i < 64; ++i )
		{
			for( var j = i + 1; j < 64; ++j )
			{
				if( pieces[i] == pieces[j] )
				{
					pieces[j] = null;
				}
			}
		}
	}

	/// <summary>
	/// Puts every piece at its display cell, deselects it, and names it with its coordinate and
	/// padded type name.
	/// </summary>
	public void ReorderGamePosition()
	{
		for( var x = 0; x < 8; ++x )
		{
			for( var y = 0; y < 8; ++y )
			{
				var co = new DisplayCoordinate( x, y, isFrontWhite );
				var go = pieces[ co.index ];
				if( go == null ) continue;
				go.transform.localPosition = CellPosition( co, 1f );
				var piece = go.GetComponent<Piece>();
				piece.SetSelect( false );
				piece.name = co.ToString() + ":" + PieceName.name(piece.type);
			}
		}
	}

	/// <summary>
	/// Only the type field changes; Piece.Update notices it next frame and swaps the sprite.
	/// </summary>
	public void Promote( Coordinate to, Chess.Piece.Type type )
	{
		piece (to).type = type;
	}

    /// <summary>
    /// The board is centred on the local origin, so its corners lie four cells out on each axis.
    /// </summary>
    private Vector3 leftBottomPosition()
    {
        return new Vector3( -1f * 4.0f * CellWidth(), -1f * 4.0f * CellHeight() );
    }

    private Vector3 RightTopPosition()
    {
        return new Vector3(  1f * 4.0f * CellWidth(),  1f * 4.0f * CellHeight() );
    }

    /// <summary>
    /// With Width 800 a cell is 100 wide and the left edge is at -400, so display column 0 centres
    /// at -350 and column 7 at 350.
    /// </summary>
    public Vector3 centerPosition(Coordinate c)
	{
		var co = new DisplayCoordinate(c, isFrontWhite);
		var lb = leftBottomPosition();
        float x = lb.x + (co.dx+0.5f)*CellWidth();
        float y = lb.y + (co.dy+0.5f)*CellHeight();
		return new Vector3(x, y, 0);
	}

    /// <summary>
    /// Strict comparisons make a point exactly on the outer edge count as off the board, which
    /// returns null. With cells 100 wide, x = -260 gives floor(140 / 100) = column 1.
    /// </summary>
    public Coordinate coordinate(Vector3 localPosition)
	{
		float localX = localPosition.x;
		float localY = localPosition.y;
		Vector3 lb = leftBottomPosition();
		Vector3 rt = RightTopPosition();
		
		if( lb.x < localX && localX < rt.x && lb.y < localY && localY < rt.y )
		{
			var x = (int)Mathf.Floor ( (localX - lb.x) / CellWidth() );
			var y = (int)Mathf.Floor ( (localY - lb.y) / CellHeight() );

			return DisplayCoordinate.FromDisplayXY (x, y, isFrontWhite);
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Only objects in the live array have a square; a captured copy or any other object throws.
	/// </summary>
	public Coordinate coordinate( Piece piece )
	{
		var index = Array.IndexOf( pieces, piece.gameObject );
		if( index == -1 )
		{
			throw new Exception();
		}
		return new DisplayCoordinate( index, isFrontWhite );
	}

    private float CellWidth()
    {
        return Width/8f;
    }

    private float CellHeight()
    {
        return Height/8f;
    }
    
    private Vector3 CellScale()
    {
    		return new Vector3(
				Width/8f, 
				Height/8f, 
				0 );
    }
    
    /// <summary>
    /// Same centre as centerPosition, (dx - 3.5) cells from the origin, plus a z depth; callers
    /// pass 1 for pieces and labels.
    /// </summary>
    private Vector3 CellPosition( DisplayCoordinate coordinate, float z = 0 )
    {
		var x = coordinate.dx;
		var y = coordinate.dy;
		float posX = (x - 3.5f)*CellWidth();
		float posY = (y - 3.5f)*CellHeight();
    		return new Vector3(
				posX, 
				posY, 
				z );
    }
    
    /// <summary>
    /// Instantiates 64 cell prefabs parented to the board, left at their instantiated position.
    /// </summary>
    private void MakeCells()
    {
		for (int x = 0; x < 8; x++) {
			for (int y = 0; y < 8; y++) {
			GameObject fieldEffect = (GameObject)Instantiate (cellPrefab, new Vector3(1.0f, 1.0f, 1.0f), Quaternion.identity);
		
			fieldEffect.transform.parent = this.transform;
			}
		}
    	}
}
