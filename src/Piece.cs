/*
 * Shows one square's piece as a sprite and forwards NGUI input events to the Board set through
 * SetBoard. The type and white fields are polled each frame, so assigning them changes the sprite
 * on the next Update. Move and Dismiss start tweens and run callbacks after delays matched to the
 * tween lengths.
 */
using UnityEngine;
using System;
using ExtensionsDelayAction;

[ExecuteInEditMode]
public class Piece : MonoBehaviour
{
	[SerializeField]
	private UISprite sprite;

	public bool selected { get; private set; }
	/// <summary>
	/// A selected sprite is drawn at depth 100 and 1.5 times larger so it shows above its
	/// neighbours.
	/// </summary>
	private readonly int SelectedDepth = 100;
	private readonly int DeselectedDepth = 1;

	public bool white;
	public Chess.Piece.Type type;
	private Chess.Piece.Type pre_type;
	private bool? pre_white;
	private Board board;
	
	public Action moveCallback;

	private float moveTime = 0.1f;
	public void SetMoveTime( float m )
	{
		moveTime = m;
	}

	void Start()
	{
		UpdateType(type, white);
		pre_type = type;
		pre_white = white;
	}

	/// <summary>
	/// Polling catches direct field assignments such as Board.Promote or Move setting the type to
	/// Blank.
	/// </summary>
	void Update()
	{
		if( pre_type != type || pre_white != white )
		{
			UpdateType(type, white);
			pre_type = type;
			pre_white = white;
		}
	}

	public void SetBoard( Board board )
	{
		this.board = board;
	}

	public void SetSelect( bool _selected )
	{
		var scale = 1.5f;
		if( _selected )
		{
			sprite.transform.localScale = new Vector3(scale, scale, 0f);
		}
		else
		{
			sprite.transform.localScale = Vector3.one;
		}
		sprite.depth = _selected ? SelectedDepth : DeselectedDepth;

		selected = _selected;
	}

	/// <summary>
	/// Removing the collider stops a captured copy from getting input.
	/// </summary>
	public void Disable()
	{
		Destroy(GetComponent<Collider>());
	}

	public void OnPress( bool isDown )
	{
		board.OnPressPiece (this, isDown);
	}

	public void OnClick()
	{
		board.OnClickPiece (this);
	}

	/// <summary>
	/// go is the object dropped onto this piece, passed first as the dragged piece.
	/// </summary>
	public void OnDrop( GameObject go )
	{
		board.OnDropPiece(go.GetComponent<Piece>(), GetComponent<Piece>());
	}

	public void OnDrag( Vector2 delta )
	{
		board.OnDragPiece (this, delta);
	}

	public void SetPiece( Chess.Piece piece )
	{
		type = piece.type;	
		white = piece.white;

		UpdateType( piece.type, piece.white );
	}

	public void SetAtlas( UIAtlas atlas )
	{
		sprite.atlas = atlas;
		sprite.MakePixelPerfect();
	}

	/// <summary>
	/// moveCallback fires after the same duration as the tween, when the piece should have arrived;
	/// moveTime defaults to 0.1 s.
	/// </summary>
	public void Move( Vector3 position )
	{

		TweenPosition.Begin (gameObject, moveTime, position);

		this.Delay( delegate {
			if( moveCallback != null ) moveCallback();
		}, moveTime );
	}

	/// <summary>
	/// The action runs 0.1 s after the 0.3 s fade ends, so the object is invisible before it is
	/// destroyed or blanked.
	/// </summary>
	public void Dismiss( Action action = null )
	{
		var delay = 0.3f;
		TweenAlpha.Begin (gameObject, delay, 0f);
		if( action != null )
		{	
			this.Delay( action, delay+0.1f );
		}
	}

	/// <summary>
	/// Adds a new box collider on every call, sized to one cell and one unit deep either side.
	/// </summary>
	public void SetSize( float width, float height )
	{
		var collider = gameObject.AddComponent<BoxCollider> ();
		collider.center = new Vector3(0f, 0f, 0f);
		collider.extents = new Vector3(width/2f, height/2f, 1f); 
	}

	/// <summary>
	/// Sprite name is a side prefix plus the type number; Blank uses one fixed sprite whatever its
	/// colour.
	/// </summary>
	public void UpdateType( Chess.Piece.Type type, bool white )
	{
		string name = "koma";
		switch (type) {
		case Chess.Piece.Type.Pawn: name += "01"; break;
		case Chess.Piece.Type.Rook: name += "02"; break;
		case Chess.Piece.Type.Knight: name += "03"; break;
		case Chess.Piece.Type.Bishop: name += "04"; break;
		case Chess.Piece.Type.Queen: name += "05"; break;
		case Chess.Piece.Type.King: name += "06"; break;
		case Chess.Piece.Type.Blank: sprite.spriteName = "pla_tesuji"; return;
		default:
			break;
		}
		sprite.spriteName = (white ? "w_" : "k_") + name;
	}

	public string GetSpriteName()
	{
		return sprite.spriteName;
	}

	public static void PlayTacticsSound()
	{
		GameBGM.SoundEffect().PlayOneShot("FrequentPattern");
	}

	public static void PlayPromotionSound()
	{
		GameBGM.SoundEffect().PlayOneShot("Promotion");
	}

	public static void PlayCheckSound()
	{
		GameBGM.SoundEffect().PlayOneShot("Check");
	}

	public static void PlayCheckmateSound()
	{
		GameBGM.SoundEffect().PlayOneShot("Checkmate");
	}
	
	public static void PlayCastlingSound()
	{
		GameBGM.SoundEffect().PlayOneShot("Castling");
	}

	/// <summary>
	/// Counts 0 to 5 each pick their own clip; higher or negative counts reuse the count 5 clip.
	/// </summary>
	public static void PlayMoveSound( int captureCount )
	{
		switch( captureCount )
		{
		case 0: GameBGM.SoundEffect().PlayOneShot("Move"); break;
		case 1: GameBGM.SoundEffect().PlayOneShot("Get"); break;
		case 2: GameBGM.SoundEffect().PlayOneShot("Recapture0"); break;
		case 3: GameBGM.SoundEffect().PlayOneShot("Recapture1"); break;
		case 4: GameBGM.SoundEffect().PlayOneShot("Recapture2"); break;
		case 5: GameBGM.SoundEffect().PlayOneShot("Recapture3"); break;
		default: GameBGM.SoundEffect().PlayOneShot("Recapture3"); break;
		}
	}
}
