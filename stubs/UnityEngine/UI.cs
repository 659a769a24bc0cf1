// Stand-in for Unity's uGUI (UnityEngine.UI) and UnityEngine.Events as the code uses them; UnityEngine.SocialPlatforms is only named.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// The scene file's (persistent) listeners run first and stay through RemoveAllListeners; builders add them with EngineHost.AddPersistentListener.
	[Serializable]
	public class UnityEvent
	{
		[SerializeField] List<UnityAction> persistent = new List<UnityAction>();
		[NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
		internal void AddPersistent(UnityAction call) { persistent.Add(call); }
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in persistent.Concat(calls).ToArray()) a(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
	public class Image : Graphic
	{
		public Sprite sprite;
	}
	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}
	// A click (Press, as a tap would) runs the onClick listeners when the button is interactable, active and enabled.
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}
	public class Toggle : Selectable
	{
		public bool isOn;
	}
	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
