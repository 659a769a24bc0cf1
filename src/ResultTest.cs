/*
 * Shows six buttons, one per result type from great win to lose; the first press latches onButton,
 * plays that result's music and starts the result effect with the button index.
 */
using UnityEngine;
using VelteVia;

public class ResultTest : MonoBehaviour {

    [SerializeField]
    private ResultEffect resultEffect;

    private bool onButton = false;

    private GameController.ResultType[] resultTypes = new GameController.ResultType[] {
        GameController.ResultType.WinGreat,
        GameController.ResultType.Win,
        GameController.ResultType.DrawWin,
        GameController.ResultType.Draw,
        GameController.ResultType.DrawLose,
        GameController.ResultType.Lose,
    };

    private void OnGUI() {
        if(this.onButton)
            return;

        for(int i = 0; i < 6; i++) {
            if (GUI.Button (MyMath.GenerateRect (i), "start_result " + i)) {
                this.onButton = true;

                ChessBGM.PlayResult(SingletonMonoBehaviour<GameBGM>.Instance, resultTypes [i]);

                // The rare variant is random from 0 to 2, except for the three draw results at
                // indices 2 to 4, which map to 0, 1 and 2 in order.
                int rare = Random.Range (0, 3);
                if (i >= 2 && i <= 4) {
                    rare = i - 2;
                }

                this.resultEffect.StartResult (i, rare, () => {
                });
            }
        } 
    }

    static System.Action rl;
}
