// Data used when the player has none of their own: the avatar of the human player.
using UnityEngine;

public static class DeafaultData
{
	public static Texture2D Avatar()
	{
		return Resources.Load( "default_avatar" ) as Texture2D;
	}
}
