/*
 * Three IMGUI buttons switch the game UI's bottom area between its normal, draw-offered and
 * draw-offering objects through ShowBottomObject.
 */
using UnityEngine;

public class DrawOfferEffectTest : MonoBehaviour {

    [SerializeField] GameUIController guc;

    private void OnGUI() {

        if(GUI.Button(MyMath.GenerateRect(0), "normal mode")) {
            guc.ShowBottomObject(guc.BottomNormal);
        }
        if(GUI.Button(MyMath.GenerateRect(1), "draw offer")) {
            guc.ShowBottomObject(guc.BottomDrawOffered);
        }
        if (GUI.Button(MyMath.GenerateRect(2), "draw offering")) {
            guc.ShowBottomObject(guc.BottomDrawOffering);
        }
    }

}
