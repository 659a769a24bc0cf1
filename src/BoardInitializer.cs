/*
 * Resets the board's game position once, on the first Update after Start, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BoardInitializer : MonoBehaviour 
{
    [SerializeField]
    bool
        update;

    [SerializeField]
    Board
        board;

    [SerializeField]
    string[]
        boards;

    [SerializeField]
    int
        index = -1;

	void Start () 
    {
        update = true;
    }

	void Update () 
    {
        if (update)
        {
            update = false;
            // Any index outside boards, such as the default -1, falls back to
            // Chess.Position.DefautPieces().
            string s = 0 <= index && index < boards.Length ? boards[index] : Chess.Position.DefautPieces();
            board.ResetGamePosition(new Chess.Position(s));
        }
	}
}
