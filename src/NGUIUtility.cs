// Helpers for NGUI screens: copying objects, placing them under a parent, and filling a scroll view's grid with cells.
using System;
using UnityEngine;

public static class NGUIUtility
{
	// A copy beside the original: same parent and same local transform.
	public static GameObject InstantiateSameHierarychy( GameObject original )
	{
		var go = (GameObject)UnityEngine.Object.Instantiate( original );
		Transform t = go.transform, o = original.transform;
		t.parent = o.parent;
		t.localPosition = o.localPosition;
		t.localRotation = o.localRotation;
		t.localScale = o.localScale;
		return go;
	}

	public static GameObject InstantiateAndNormalizeTransform( GameObject prefab, GameObject parent, Vector3 localPosition = default(Vector3) )
	{
		var go = (GameObject)UnityEngine.Object.Instantiate( prefab );
		go.NormalizeTransform( parent );
		go.transform.localPosition = localPosition;
		return go;
	}

	public static void NormalizeTransform( this GameObject child, GameObject parent )
	{
		var t = child.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		child.layer = parent.layer;
	}

	// Children are detached at once, so a grid laid out in the same frame no longer counts them.
	public static void DestroyAllChildren( GameObject parent )
	{
		for( int i = parent.transform.childCount - 1; i >= 0; --i ) {
			var child = parent.transform.GetChild( i );
			child.parent = null;
			UnityEngine.Object.Destroy( child.gameObject );
		}
	}

	public static void ResetScrollView( UIScrollView scrollView, int count, Func<int, GameObject> makeCell )
	{
		ResetScrollView( scrollView, scrollView.GetComponentInChildren<UIGrid>(), count, makeCell );
	}

	// Replaces the grid's cells with count new ones made by makeCell(index), then lays them out from the top.
	public static void ResetScrollView( UIScrollView scrollView, UIGrid grid, int count, Func<int, GameObject> makeCell )
	{
		DestroyAllChildren( grid.gameObject );
		for( int i = 0; i < count; ++i ) {
			makeCell( i ).NormalizeTransform( grid.gameObject );
		}
		grid.Reposition();
		scrollView.ResetPosition();
	}

	// Puts the right label on the left label's line, space pixels after its end.
	public static void JustifyLeft( UILabel left, UILabel right, float space )
	{
		var p = left.transform.localPosition;
		right.transform.localPosition = new Vector3( p.x + left.width + space, p.y, p.z );
	}
}
