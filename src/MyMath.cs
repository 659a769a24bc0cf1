// Layout of the debug panels' OnGUI buttons.
using UnityEngine;

public static class MyMath
{
	// Eight buttons a column, columns side by side.
	public static Rect GenerateRect( int index )
	{
		return new Rect( 10 + index / 8 * 210, 10 + index % 8 * 60, 200, 50 );
	}
}
