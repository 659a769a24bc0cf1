// Stand-in for NGUI's input and layout parts (UICamera, UIButton, UIInput, UIDragDropItem, UIGrid, UIScrollView).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Sends an event message to an active object, as NGUI does.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// A tap, for the host: press, release and click, unless the object's collider is off. Returns whether it reached the object.
	public static bool Tap(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		if (!go.activeInHierarchy || (c != null && !c.enabled)) return false;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return true;
	}
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mDisabled;
	string mNormalSprite;

	// Off when the component or its collider is off; setting it turns the collider too.
	public bool isEnabled {
		get {
			Collider c = GetComponent<Collider>();
			return enabled && !mDisabled && (c == null || c.enabled);
		}
		set {
			mDisabled = !value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
		}
	}

	UISprite sprite { get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>(); } }

	// The sprite shown at rest: at first the target sprite's own.
	public string normalSprite {
		get {
			if (mNormalSprite == null && sprite != null) mNormalSprite = sprite.spriteName;
			return mNormalSprite;
		}
		set {
			mNormalSprite = value;
			if (sprite != null) sprite.spriteName = value;
		}
	}

	protected void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value {
		get { return mValue; }
		set {
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}

	public string text { get { return value; } set { this.value = value; } }

	// The user's Enter: the submit delegates run.
	public void Submit() { EventDelegate.Execute(onSubmit); }
}

public class UIDragDropItem : MonoBehaviour {}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Places the active children in cells, in child order, maxPerLine to a line (0: one line).
	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3? mStart;

	protected void Awake() { mStart = transform.localPosition; }

	// Back to the top: the position the view had at first.
	public void ResetPosition()
	{
		if (mStart.HasValue) transform.localPosition = mStart.Value;
	}
}
