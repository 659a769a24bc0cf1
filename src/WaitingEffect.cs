// The "looking for an opponent" screen: GameUIController shows it, and it hides itself when a match starts or the wait is cancelled.
using UnityEngine;

public class WaitingEffect : MonoBehaviour
{
	public void EndWaiting()
	{
		gameObject.SetActive( false );
	}

	public void CancelWaiting()
	{
		gameObject.SetActive( false );
	}
}
