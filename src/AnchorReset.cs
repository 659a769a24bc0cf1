/*
 * Copies the four inspector offsets onto the attached UIWidget's anchors once at start. It then
 * uses DelayAction with a zero delay to reset the position of every UIScrollView on this object or
 * its children.
 */
using UnityEngine;
using ExtensionsDelayAction;

/// <summary>
/// Anchor reset.
/// アンカーのリセット
/// </summary>
class AnchorReset : MonoBehaviour {

	//上下左右の距離
	public int top;
	public int bottom;
	public int right;
	public int left;

	// Use this for initialization
	void Start () {
		//アンカーリセット
		GetComponent<UIWidget> ().topAnchor.absolute = top;
		GetComponent<UIWidget> ().bottomAnchor.absolute = bottom;
		GetComponent<UIWidget> ().rightAnchor.absolute = right;
		GetComponent<UIWidget> ().leftAnchor.absolute = left;

		//スクロールビューの位置をリセットする
		ExtensionsDelayAction.DelayAction.Delay(this, () => {
			// Unity's GetComponentsInChildren includes this object itself but skips inactive
			// children by default, so scroll views that are hidden at that moment are not reset.
			foreach(var component in GetComponentsInChildren<UIScrollView>()){
				component.ResetPosition();
			}
				
		}, 0);
	}
	
	// Update is called once per frame
	void Update () {}
}
