/*
 * Shows and hides the promotion choice with forward and backward clips, and enables the button
 * colliders only while it is shown.
 */
using UnityEngine;

public class SelectPromotionEffect : MonoBehaviour
{
	[SerializeField]
	GameObject root;
	[SerializeField]
	GameObject buttonRoot;
	[SerializeField]
	Collider[] colliders;
	[SerializeField]
	UIButton[] uibuttons;

	Animation anim;

	void Awake()
	{
		root.SetActive(false);
		anim = GetComponent<Animation>();
	}
	
	public void Visible()
	{
		anim.Play("select_promotion_forward");
		SwitchCollider(true);
	}

	public void Invisible()
	{
		anim.Play("select_promotion_backward");
		SwitchCollider(false);
	}

	void SwitchCollider(bool enable)
	{
		// With the colliders off, the buttons can't be tapped while hidden.
		foreach( var c in colliders )
		{
			c.enabled = enable;
		}
	}

	public void SetColor(bool white)
	{
		string friendColor = "w_";
		string enemyColor = "k_";

		// White swaps "k_" for "w_" and otherwise "w_" for "k_", anywhere in each name. Repeating
		// the same colour changes nothing.
		var src = white ? enemyColor : friendColor;
		var dst = white ? friendColor : enemyColor;

		foreach (var u in uibuttons)
		{
			u.normalSprite = u.normalSprite.Replace(src, dst);
		}
	}
}
