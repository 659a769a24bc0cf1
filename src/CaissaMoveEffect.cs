/*
 * Sets up a piece's move effect. It copies the sprite from a Piece on the parent, if there is one,
 * and shows the move object after chargeTime seconds.
 */
using UnityEngine;
using ExtensionsDelayAction;

public class CaissaMoveEffect : MonoBehaviour
{
	[SerializeField]
	private GameObject charge;
	[SerializeField]
	private GameObject move;
	[SerializeField]
	private UISprite koma;
	public float chargeTime;

	void Start()
	{
		// Requires a parent transform.
		var p = transform.parent.gameObject.GetComponent<Piece>();
		if( p != null )
		{
			koma.spriteName = p.GetSpriteName();
		}

		this.Delay(
			() => {
				move.SetActive( true );
			},
			chargeTime
		);
	}
}
