/*
 * Draws an IMGUI panel of buttons for previewing board effects and sounds, and holds the board
 * geometry that maps chess coordinates to local positions. OnGUI lays the buttons out in
 * consecutive slots of MyMath.GenerateRect: ten sound buttons, two castling buttons, two more
 * sound buttons, two further labelled buttons and one random-move button. The castling and
 * random-move buttons find piece objects by name and add TweenPosition components to them, and the
 * random move gets its target through centerPosition. Every geometry method derives from the
 * serialized width and height, split into an 8 by 8 grid centred on the origin.
 */
using UnityEngine;

public class BoardEffectTest : MonoBehaviour
{

    /// <summary>
    /// Last target chosen by GenerateRandomCoodinatePos, overwritten on each call.
    /// </summary>
    private Vector3 oldPos = Vector3.zero;
    /// <summary>
    /// Board size in local units; each cell is an eighth of width and of height.
    /// </summary>
    [SerializeField]
    private float height;
    [SerializeField]
    private float width;

    /// <summary>
    /// Sound names indexed by button slot; an empty entry means that slot plays no sound.
    /// </summary>
    private string[] seNames = new string[] {
        string.Empty,
        string.Empty,
        "Move",
        "Get",
        "Recapture0",
        "Recapture1",
        "Recapture2",
        "Recapture3",
        "Move",
        "Promotion",
        "Castling",
        "Castling",
        "Check",
        "Checkmate"
    };

    private void OnGUI()
    {
        var x = 0;
        // Slots 0 to 9: each labels its button with the type offset x from FlagHit and plays
        // seNames[x], so slots 0 and 1 stay silent.
        for (; x < 10; ++x)
        {
            var range = (int)BoardEffect.Type.FlagHit;
            BoardEffect.Type type = (BoardEffect.Type)range + x;

            if(GUI.Button(MyMath.GenerateRect(x), "R " + type.ToString()))
            {
                if(seNames[x] != string.Empty) {
                    GameBGM.SoundEffect().PlayOneShot(seNames[x]);
                }

                if(type == BoardEffect.Type.PromotionFinish) {
                    continue;
                } else if((int)type >= (int)BoardEffect.Type.RecaptureAttack0 && (int)type <= (int)BoardEffect.Type.RecaptureAttack3) {
                    continue;
                }
            }
        }

        {
            // Slots 10 and 11 replay castling for white and then black; x is shared, so later
            // groups continue after these slots.
            BoardEffect.Type type = BoardEffect.Type.Castling;
            if(GUI.Button(MyMath.GenerateRect(x), "W " + type.ToString()))
            {
                var Rook = GameObject.Find("h1:Rook  ").transform;
                var King = GameObject.Find("e1:King  ").transform;
                Castling(King, Rook, true);
            }

            x++;

            if(GUI.Button(MyMath.GenerateRect(x), "B " + type.ToString()))
            {
                var Rook = GameObject.Find("h8:Rook  ").transform;
                var King = GameObject.Find("e8:King  ").transform;
                Castling(King, Rook, false);
            }
        }

        // Steps past the black castling slot so the next group starts at slot 12.
        x++;

        {
            // Slots 12 and 13: the label type is offset x - 1 from FlagHit while the sound uses
            // seNames[x], so slot 12 plays seNames[12].
            int rangeEnd = x + 2;
            for (; x < rangeEnd; ++x)
            {
                var range = (int)BoardEffect.Type.FlagHit;
                BoardEffect.Type type = (BoardEffect.Type)range + x - 1;

                if(GUI.Button(MyMath.GenerateRect(x), "R " + type.ToString()))
                {
                    GameBGM.SoundEffect().PlayOneShot(seNames[x]);
                }
            }
        }

        // Fixed slots 14 and 15 follow directly after the group ending at slot 13; their labels
        // repeat the first two type offsets.
        for (int i = 0; i < 2; ++i)
        {
            var range = (int)BoardEffect.Type.FlagHit;
            BoardEffect.Type type = (BoardEffect.Type)range + i;
            if(GUI.Button(MyMath.GenerateRect(i + 14), "E " + type.ToString()))
            {
            }
        }

        {
            BoardEffect.Type type = BoardEffect.Type.CaissaMove;

            // Slot 16 comes right after the two fixed slots.
            if (GUI.Button(MyMath.GenerateRect(16), type.ToString()))
            {
                CaissaMove();
            }
        }
    }

    /// <summary>
    /// After 0.5 seconds, plays the move sound and tweens one randomly chosen named piece from its
    /// current local position to a random cell over 0.3 seconds.
    /// </summary>
    private void CaissaMove()
    {
        float sec = 0.5f;
        string[] arrName = new string[]{ "h8:Rook  ", "h1:Rook  ", "h7:Pawn  ", "f2:Pawn  ", "b8:Knight", "b1:Knight", 
            "c8:Bishop", "c1:Bishop", "e8:King  ", "e1:King  ", "d8:Queen ", "d1:Queen " };
        // Integer Random.Range excludes the upper bound, so any of the twelve names can be picked
        // and the index stays in range.
        string name = arrName[Random.Range(0, arrName.Length)];

        print(name);
        var piece = GameObject.Find (name).transform;

        ExtensionsDelayAction.DelayAction.Delay(this, () => 
            {
                GameBGM.SoundEffect().PlayOneShot("Move");

                float moveSec = 0.3f;
                var twPos = piece.gameObject.AddComponent<TweenPosition>();
                twPos.from = piece.localPosition;
                twPos.to = GenerateRandomCoodinatePos();
                twPos.duration = moveSec;

                ExtensionsDelayAction.DelayAction.Delay(this, 
                    () => 
                    {
                    }, moveSec);
            }, sec);
    }

    /// <summary>
    /// Tweens rook and king in 0.1 seconds to fixed local x values on the row at y -329 for white
    /// or 329 for black, then plays the castling sound and schedules EraseCastling after the same
    /// time.
    /// </summary>
    private void Castling(Transform king, Transform rook, bool white)
    {
        float sec = 0.1f;
        int posY = white ? -329 : 329;

        var twRook = rook.gameObject.AddComponent<TweenPosition>();
        twRook.from = rook.localPosition;
        twRook.to = new Vector3(141, posY, 1);
        twRook.duration = sec;

        TweenPosition twPosKing = king.gameObject.AddComponent<TweenPosition>();
        twPosKing.from = king.localPosition;
        twPosKing.to= new Vector3(235, posY, 1);
        twPosKing.duration = sec;

        GameBGM.SoundEffect().PlayOneShot("Castling");
        Invoke("EraseCastling", sec);
    }

    private void EraseCastling()
    {
    }

    private Vector3 GenerateRandomCoodinatePos()
    {
        // Integer Random.Range excludes the maximum, so x is 4 to 7 and y is 3 to 7.
        var x = Random.Range(4, 8);
        var y = Random.Range(3, 8);
        oldPos = GenerateCoordinatePos(x, y);

        return oldPos;
    }

    private Vector3 GenerateCoordinatePos(int x, int y)
    {
        var coodinate = new Chess.Coordinate(x, y);
        return centerPosition(coodinate);
    }

    private float CellWidth()
    {
        return width / 8; 
    }

    private float CellHeight()
    { 
        return height / 8; 
    }

    private Vector3 CellScale()
    { 
        return new Vector3(CellWidth(), CellHeight(), 0);
    }

    /// <summary>
    /// Centre of a display cell relative to the board centre: with width 800 a cell is 100 wide,
    /// and dx 0 gives (0 - 3.5) * 100 = -350.
    /// </summary>
    private Vector3 CellPosition(Chess.DisplayCoordinate coordinate, float z = 0)
    {
        var dx = coordinate.dx;
        var dy = coordinate.dy;
        var x = ((float)dx - 3.5f) * CellWidth();
        var y = ((float)dy - 3.5f) * CellHeight();

        return new Vector3(x, y, z);
    }

    private Vector3 leftBottomPosition()
    { 
        return new Vector3(-4 * CellWidth(), -4 * CellHeight());
    }

    private Vector3 RightTopPosition()
    { 
        return new Vector3(4 * CellWidth(), 4 * CellHeight());
    }

    /// <summary>
    /// Reaches the same centre as CellPosition from the lower left corner: -400 + (0.5 + 0) * 100 =
    /// -350 for dx 0 at width 800; the chess coordinate is first turned into a display one using
    /// isFrontWhite.
    /// </summary>
    public Vector3 centerPosition(Chess.Coordinate c)
    {
        var p = new Chess.DisplayCoordinate(c, isFrontWhite);
        var start = leftBottomPosition();
        var x = start.x + (0.5f + (float)p.dx) * CellWidth();
        var y = start.y + (0.5f + (float)p.dy) * CellHeight();

        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// Inverse of centerPosition: returns null for points outside or exactly on the board edge,
    /// otherwise floors the offset from the lower left corner; at width 800, x = -360 gives
    /// floor(40 / 100) = 0.
    /// </summary>
    public Chess.Coordinate coordinate(Vector3 localPosition)
    {
        var x = localPosition.x;
        var y = localPosition.y;
        var start = leftBottomPosition();
        var end = RightTopPosition();

        if(!(start.x < x) || !(x < end.x) || !(start.y < y) || !(y < end.y))
            return null;

        return Chess.DisplayCoordinate.FromDisplayXY(
            (int)Mathf.Floor((x - start.x) / CellWidth()),
            (int)Mathf.Floor((y - start.y) / CellHeight()),
            isFrontWhite);
    }

    /// <summary>
    /// Board orientation passed to both conversions between chess and display coordinates.
    /// </summary>
    public bool isFrontWhite = true;
}
