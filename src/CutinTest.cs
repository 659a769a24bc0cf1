/*
 * Shows three buttons that each start the cutin with their index; the first press latches onButton
 * so the buttons disappear, and a Waiting object, if one exists, is told to end. Start makes the
 * cutin's background callback activate the game object.
 */
using UnityEngine;

public class CutinTest : MonoBehaviour
{

    public CutinEffect cutinEffect;
    public GameObject game;

    private bool onButton = false;

	private void OnGUI() {
        if(this.onButton)
            return;

        for(int i = 0; i < 3; i++) {
            if(GUI.Button(MyMath.GenerateRect(i), "start_cutin " + i)) {
                this.onButton = true;
                this.cutinEffect.StartCutin(i);

                GameObject waiting = GameObject.Find ("Waiting");
                if (waiting) 
                {
                    waiting.GetComponent<WaitingEffect> ().EndWaiting ();
                }
            }
        }
    }

    private void Start() {
        this.cutinEffect.visibleBackgroundCallback = () => {
            game.SetActive(true);
        };
    }
}
