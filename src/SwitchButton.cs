/*
 * A two-state switch that shows one of two sprites and reports each change through OnSwitch as
 * (on, onStart, this switch); that delegate needs at least three parameters.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour
{
	[SerializeField]
	private UISprite OnSprite;
	[SerializeField]
	private UISprite OffSprite;
	public EventDelegate OnSwitch;
	public string tag;
	private bool on = true;
	private bool isFirst = true;
	public bool canFirstEvent = true;
	/// <summary>
	/// Fires the initial state once, unless canFirstEvent is off or SetOn already ran.
	/// </summary>
	private void Start()
	{
		if (this.canFirstEvent && this.isFirst)
		{
			this.SetOn(this.on, true);
		}
	}
	public void Switch()
	{
		this.SetOn(!this.on, false);
	}
	public bool On()
	{
		return this.on;
	}
	public void SetOn(bool on, bool onStart = false)
	{
		this.isFirst = false;
		this.on = on;
		this.OnSprite.gameObject.SetActive(on);
		this.OffSprite.gameObject.SetActive(!on);
		this.OnSwitch.parameters[0] = new EventDelegate.Parameter(this.on);
		this.OnSwitch.parameters[1] = new EventDelegate.Parameter(onStart);
		this.OnSwitch.parameters[2] = new EventDelegate.Parameter(this);
		this.OnSwitch.Execute();
	}
	/// <summary>
	/// Hides both sprites without changing the stored state.
	/// </summary>
	public void Dehighlight()
	{
		this.OnSprite.gameObject.SetActive(false);
		this.OffSprite.gameObject.SetActive(false);
	}
}
