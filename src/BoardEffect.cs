// Puts the board's effects (move sparks, check flashes, markers) at a square or on a piece, each under an id, and erases them by id or by type.
using UnityEngine;
using System.Collections.Generic;

public class BoardEffect : MonoBehaviour
{
	public enum Type
	{
		FlagHit,
		LastHand,
		Move,
		Get,
		RecaptureAttack0,
		RecaptureAttack1,
		RecaptureAttack2,
		RecaptureAttack3,
		Promotion,
		PromotionFinish,
		Castling,
		Check,
		CheckMate,
		CaissaMove,
		CanMove,
		ReCapture0 = RecaptureAttack0,
		ReCapture1 = RecaptureAttack1,
		ReCapture2 = RecaptureAttack2,
		ReCapture3 = RecaptureAttack3,
	}

	// One prefab per type, indexed by the type's value; a skin swaps the whole table.
	public GameObject[] _effectPrefabs = new GameObject[0];

	class Effect
	{
		public Type type;
		public GameObject prefab, go;
		public Transform parent;
		public Vector3 localPosition;
	}

	private int nextId = 0;
	private SortedDictionary<int, Effect> effects = new SortedDictionary<int, Effect>();

	// At a position in this object's space (a square's centre). -1 when the type has no prefab.
	public int Set( Type type, Vector3 localPosition )
	{
		return Set( type, transform, localPosition );
	}

	// On an object (a piece), following it as it moves.
	public int Set( Type type, Transform target )
	{
		return Set( type, target, Vector3.zero );
	}

	private int Set( Type type, Transform parent, Vector3 localPosition )
	{
		var prefab = Prefab( type );
		if( prefab == null ) return -1;
		var effect = new Effect { type = type, parent = parent, localPosition = localPosition };
		Make( effect, prefab );
		effects.Add( nextId, effect );
		return nextId++;
	}

	public bool Erase( int id )
	{
		Effect effect;
		if( !effects.TryGetValue( id, out effect ) ) return false;
		effects.Remove( id );
		if( effect.go != null ) {
			var erasable = (IErasableEffect)effect.go.GetComponent( typeof(IErasableEffect) );
			if( erasable != null ) erasable.Erase();
			else Destroy( effect.go );
		}
		return true;
	}

	// Erases the oldest count effects of the type; a negative count erases them all.
	public bool Erase( Type type, int count )
	{
		var ids = new List<int>();
		foreach( var pair in effects ) {
			if( pair.Value.type == type && ( count < 0 || ids.Count < count ) ) ids.Add( pair.Key );
		}
		foreach( var id in ids ) Erase( id );
		return ids.Count > 0;
	}

	// After _effectPrefabs changed: effects still shown are made again from the new table, under the same ids;
	// effects that are gone (destroyed with their piece, or by themselves) are forgotten.
	public void RefreshEffect()
	{
		foreach( var id in new List<int>( effects.Keys ) ) {
			var effect = effects[id];
			if( effect.go == null ) {
				effects.Remove( id );
				continue;
			}
			var prefab = Prefab( effect.type );
			if( prefab == effect.prefab ) continue;
			Destroy( effect.go );
			if( prefab == null ) effects.Remove( id );
			else Make( effect, prefab );
		}
	}

	private GameObject Prefab( Type type )
	{
		int i = (int)type;
		return i < _effectPrefabs.Length ? _effectPrefabs[i] : null;
	}

	private void Make( Effect effect, GameObject prefab )
	{
		effect.prefab = prefab;
		effect.go = NGUIUtility.InstantiateAndNormalizeTransform( prefab, effect.parent.gameObject, effect.localPosition );
		var erasable = (IErasableEffect)effect.go.GetComponent( typeof(IErasableEffect) );
		if( erasable != null ) erasable.Set();
	}
}
