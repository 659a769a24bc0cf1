/*
 * Switches a button's alpha tween and its particle emission together, and silences the particles
 * while the Caissa appearance is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class CaissaButtonEffect : MonoBehaviour
{
	[SerializeField]
	private TweenAlpha buttonTA;
	[SerializeField]
	private List<ParticleSystem> particles;

	/// <summary>
	/// Starts hidden, with emission off and the button tween played in reverse.
	/// </summary>
	void Awake()
	{
		DispParticle ( false );
		EnableButton( false );
	}

	public void EnableButton( bool enable )
	{
		DispParticle( enable );
		buttonTA.Play( enable );
	}

	public void AppearCaissa( bool appear )
	{
		DispParticle( ! appear );
	}

	void DispParticle( bool enable )
	{
		particles.ForEach( p => p.enableEmission = enable );
	}
}
