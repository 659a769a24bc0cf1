/*
 * Draws IMGUI buttons for previewing the Caissa effect: starting and ending it with its music and
 * voice, stepping the button glow efficacy, toggling the Caissa button and counting down the
 * remaining uses. The efficacy and the remaining count are kept here and pushed to the effect
 * components on each change. Counting down goes through SetCaissaCount, which swaps between the
 * remaining-count display and the plain Caissa sprite and animates the magic circle.
 */
using UnityEngine;
using VelteVia;

public class CaissaEffectTest : MonoBehaviour {

    [SerializeField] private CaissaEffectController cec;
    [SerializeField] private CaissaButtonBGLightEffect cbble;
    [SerializeField] private TCPGameController gc;
    [SerializeField] private CaissaButtonEffect cbe;

    public GameObject CaissaRemainObject;
    public UISprite CaissaRemainSprite;
    public GameObject CaissaRemainBG;
    public UISprite caissa;

    private bool onButton = false;
    private int _caissaCount = 4;
    private bool buttonEnable = true;
    /// <summary>
    /// Starts at the light effect's default and is kept within 0 to 1.
    /// </summary>
    private float efficacy = CaissaButtonBGLightEffect.defalutEfficacy;

    private void OnGUI() {
        if(GUI.Button(MyMath.GenerateRect(0), "start caissa")) {
            CaissaStart();
            onButton = true;
        }
        if(GUI.Button(MyMath.GenerateRect(1), "end caissa")) {
            CaissaEnd();
            onButton = true;
        }
        if(GUI.Button(MyMath.GenerateRect(2), "eff + ")) {
            this.GetEfficacyValue (0.05f);
            cbble.SetEfficacy (this.efficacy);
        }
        if(GUI.Button(MyMath.GenerateRect(3), "eff - ")) {
            this.GetEfficacyValue (-0.05f);
            cbble.SetEfficacy (this.efficacy);
        }
        if (GUI.Button (MyMath.GenerateRect (4), "caissa on/off")) {
            CaissaOnOff ();
        }
        if (GUI.Button (MyMath.GenerateRect (5), "caissa count")) {
            ClickCaissa ();
        }
    }

    float GetEfficacyValue(float add) {
        // Clamps to 0..1, so repeated + presses stop at 1.0 and - presses stop at 0.
        this.efficacy = Mathf.Max (0f, Mathf.Min (1.0f, this.efficacy + add));
        return efficacy;
    }

    private void Start() {
    }

    private void CaissaStart()
    {
        ChessBGM.PlayCaissa(SingletonMonoBehaviour<GameBGM>.Instance);
        ChessBGM.PlayCaissaStartVoice(GameBGM.SoundEffect());
        this.cec.CaissaStart();
    }

    private void CaissaEnd()
    {
        ChessBGM.PlayGameB(SingletonMonoBehaviour<GameBGM>.Instance);
        ChessBGM.PlayCaissaEndVoice(GameBGM.SoundEffect());
        this.cec.CaissaErase();
    }

    void ClickCaissa() {
        // Steps down with wraparound: 4 gives 3, then 2, 1, 0, and 0 wraps back to 3.
        int count = (4 + this._caissaCount - 1) % 4;
        SetCaissaCount(count);
    }

    void CaissaOnOff() {
        // XOR with true flips the flag.
        this.buttonEnable ^= true;
        this.cbe.EnableButton (buttonEnable);
    }

    /// <summary>
    /// Shows sprite caissa_num_ plus the count at alpha 0.8, fading to 1 in 0.2 seconds; above zero
    /// it hides the plain sprite and fades the count display in after 1 second, at zero it shows
    /// the plain sprite, fades the display out and deactivates it after 0.5 seconds.
    /// </summary>
    void SetCaissaCount(int count)
    {
        this.CaissaRemainObject.gameObject.SetActive(true);
        this._caissaCount = count;
        bool visibleRemain = (this._caissaCount > 0);

        // チェスせんせいの残りカウントを更新
        NGUIExtension.CountEffect(this.CaissaRemainSprite.gameObject, 0.3f, 0.5f, 20);
        this.CaissaRemainSprite.spriteName = "caissa_num_" + this._caissaCount;
        this.CaissaRemainSprite.color = new Color(
            this.CaissaRemainSprite.color.r,
            this.CaissaRemainSprite.color.g,
            this.CaissaRemainSprite.color.b,
            0.8f);

        TweenAlpha.Begin(CaissaRemainSprite.gameObject, 0.2f, 1);

        float sec = 0.5f;

        if (visibleRemain)
        {
            this.caissa.gameObject.SetActive(false);
            cbe.AppearCaissa(true);
            // リザーブ表示に切り替わり
            ExtensionsDelayAction.DelayAction.Delay(this, () => {
                TweenAlpha.Begin (CaissaRemainObject.gameObject, sec, 1);
            }, 1);
        } else
        {
            this.caissa.gameObject.SetActive(true);
            cbe.AppearCaissa(false);
            TweenAlpha.Begin (CaissaRemainObject.gameObject, 0.05f, 0);
            ExtensionsDelayAction.DelayAction.Delay(this, () => {
                CaissaRemainObject.gameObject.SetActive(false);
            }, 0.5f);
        }

        // 魔法陣を回転させる
        float angle = CaissaRemainBG.transform.localRotation.eulerAngles.z - 90;
        // Each call turns the circle a further -90 degrees about z from its current angle.
        var eulerRot = Quaternion.AngleAxis(angle, Vector3.forward);
        NGUIExtension.TweenRotationDirection(CaissaRemainBG, sec, eulerRot, true);
        // Scale restarts at 0.75 so every update grows back to full size over the same half second
        // as the rotation.
        CaissaRemainBG.transform.localScale = Vector3.one * 0.75f;
        TweenScale.Begin(CaissaRemainBG, sec, Vector3.one);
    }
}
