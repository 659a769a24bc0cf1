/*
 * Spawns a label from CommentPrefab under CommentParent at a random height in CommentZone, tweens
 * it from the zone's right edge to its left edge over tweenTime, and destroys it when the tween
 * finishes.
 */
using System;
using UnityEngine;

public class CommentManager : MonoBehaviour
{
	/// <summary>
	/// With CommentZone (0, 0, 400, 100), left is -200 and bottom is -50.
	/// </summary>
	public float left
	{
		get
		{
			return this.CommentZone.x - this.width / 2f;
		}
	}

	public float bottom
	{
		get
		{
			return this.CommentZone.y - this.height / 2f;
		}
	}

	public float width
	{
		get
		{
			return this.CommentZone.z;
		}
	}

	public float height
	{
		get
		{
			return this.CommentZone.w;
		}
	}

	public void ShowComment(string comment)
	{
		// The height is picked uniformly from bottom to bottom + height.
		float y = this.bottom + UnityEngine.Random.Range(0f, 1f) * this.height;
		Vector3 position = new Vector3(this.left + this.width, y, 0f);
		Vector3 to = new Vector3(this.left, y, 0f);
		GameObject go = NGUIUtility.InstantiateAndNormalizeTransform(this.CommentPrefab, this.CommentParent);
		UILabel label = go.GetComponent<UILabel>();
		label.text = comment;
		go.transform.localPosition = position;
		TweenPosition tweenPosition = TweenPosition.Begin(go, this.tweenTime, to);
		EventDelegate.Add(tweenPosition.onFinished, delegate()
		{
			UnityEngine.Object.Destroy(go);
		});
	}

	public void OnCommentFinishedHandler(UITweener tweener)
	{
		UnityEngine.Object.Destroy(tweener.gameObject);
	}

	/// <summary>
	/// x and y are the zone's centre, z its width and w its height, in CommentParent's local space.
	/// </summary>
	[SerializeField]
	private Vector4 CommentZone;

	[SerializeField]
	private float tweenTime;

	[SerializeField]
	private GameObject CommentPrefab;

	[SerializeField]
	private GameObject CommentParent;
}
