/*
 * Runs the central Caissa reveal and removal as a chain of timed steps. CaissaStart spawns the
 * appear effect, silences the button particles and fades the camera to white 0.4 s later. The
 * fade's completion callback starts a coroutine that swaps the board and button visuals, fires
 * visibleCaissaCallback and fades back; endCallback follows 2 s after the swap. CaissaErase runs
 * the same white fade and then restores the visuals.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CaissaEffectController : MonoBehaviour
{
	[SerializeField]
	private GameObject caissaAppearEffect;
	[SerializeField]
	private UISprite caissaButtonCharaSprite;
	[SerializeField]
	private UISprite board;
	[SerializeField]
	private UISprite boardCaissa;
	[SerializeField]
	private BGController bg;
	[SerializeField]
	private GameObject caissaFullScreen;
	[SerializeField]
	private GameObject caissaFrontEffect;
	[SerializeField]
	private UIRoot root;
	[SerializeField]
	private CaissaButtonEffect caissaButtonEffect;

	// 中央カイサに切り替わったタイミングで発火するコールバック
	public Action visibleCaissaCallback;
	// 中央カイサのアニメーションが終わった際に発火するコールバック
	public Action endCallback;

	/// <summary>
	/// Fills root and bg from the scene when the inspector leaves them unset, because VisibleCaissa
	/// dereferences both.
	/// </summary>
	void Start()
	{
		if (root == null)
		{
			root = GameObject.FindObjectOfType<UIRoot>();
		}

		if (bg == null)
		{
			bg = GameObject.FindObjectOfType<BGController>();
		}
	}

	public void EnableCaissaButton ( bool enable )
	{
		caissaButtonEffect.EnableButton( enable );
	}

	/*****************
		中央カイサ表示の開始
	*****************/
	public void CaissaStart()
	{
		StartFadeIn();
	}

	void StartFadeIn()
	{
		Instantiate( caissaAppearEffect );
		caissaButtonEffect.AppearCaissa( true );

		// 0.4秒後にフラッシュ
		Invoke( "FadeInFlash", 0.4f );
	}

	/// <summary>
	/// Called only through Invoke by its string name, so renaming it breaks the reveal.
	/// </summary>
	void FadeInFlash()
	{
		Color fadeColor = Color.white;
		float duration = 0.5f;
		CameraFade.StartAlphaFade( fadeColor, false, duration, 0f,
			() => {
				StartCoroutine( StartFadeOut( fadeColor, duration ) );
			}
		);
	}

	IEnumerator StartFadeOut( Color color, float duration )
	{
		VisibleCaissa();
		yield return null;
		CameraFade.StartAlphaFade( color, true, duration * 2f );
	}

	void VisibleCaissa()
	{
		caissaButtonCharaSprite.gameObject.SetActive( false );

		board.color = new Color( 1f, 1f, 1f, 0.5f );
		boardCaissa.enabled = true;
		bg.SetCaissa();

		var c = Instantiate( caissaFullScreen ).transform;
		// Assigning parent keeps the world scale, so localScale is reset to give the prefab its
		// own scale under the UI root.
		c.parent = root.transform;
		c.localScale = Vector3.one;
		Instantiate( caissaFrontEffect );

		// 中央カイサの切り替わりをコールします
		if( visibleCaissaCallback != null )
		{
			visibleCaissaCallback ();
		}

		// 2秒後にアニメーションの終了を通知
		Invoke( "EndAnimation", 2f );
	}

	/*****************
		中央カイサ表示の終了
	*****************/
	void EndAnimation()
	{
		// アニメーションの終了を通知
		if( endCallback != null )
		{
			endCallback ();
		}
	}

	public void CaissaErase()
	{
		EndFadeIn();
	}

	void EndFadeIn()
	{
		Color fadeColor = Color.white;
		float duration = 0.5f;
		// Restores particle emission before the fade, and the fade back lasts 0.5 s rather than
		// the 1 s of the reveal.
		caissaButtonEffect.AppearCaissa( false );
		CameraFade.StartAlphaFade( fadeColor, false, duration, 0f,
			() => {
				StartCoroutine( EndFadeOut( fadeColor, duration ) );
			}
		);
	}

	IEnumerator EndFadeOut( Color color, float duration )
	{
		InvisibleCaissa();
		yield return null;
		CameraFade.StartAlphaFade( color, true, duration );
	}

	void InvisibleCaissa()
	{
		caissaButtonCharaSprite.gameObject.SetActive( true );

		board.color = Color.white;
		boardCaissa.enabled = false;
	}
}
