/*
 * Shows a collected card from a JSON record. Show plays the card's sound effect, fills the stars,
 * labels and category art, and, when a board string is present, builds a Game whose recorded
 * positions the Paging control steps through via OnPaging. Show must run before any paging,
 * because OnPaging reads the Game that Show creates. Fading works through the UIPanel alpha.
 */
using UnityEngine;
using Chess;
using SpicyPixel.Threading;
using VelteVia;


/// <summary>
/// Collection panel.
/// </summary>
public class CollectionPanel : MonoBehaviour {
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UILabel descriptionLabel;
    [SerializeField] private GameObject[] rareStars;
    [SerializeField] private UILabel[] extraDataLabels;
    [SerializeField] private UISprite CardSprite;
    [SerializeField] private UISprite textBoxSprite;

    [SerializeField] private Board board;
    [SerializeField] private GameObject boardObject;

    private Game game;

    public Paging paging;
    /// <summary>
    /// Set once the board's cell numbers are drawn, so later Show calls skip SetNumberCell.
    /// </summary>
    private bool isSetNumber = false;


    /// <summary>
    /// Seconds used by both the fade-in and the fade-out tweens.
    /// </summary>
    private float animTime = 0.2f;

    private UIPanel panel {
        get { return this.GetComponent<UIPanel>(); }
    }

    public void Show(JSONObject json) {
        // Concatenating with an empty string turns the numeric id into the string passed to the
        // sound call.
        var effectId = "" + (int)json["effect_id"].n;
        ChessBGM.PlayEffectVoice(GameBGM.SoundEffect(), effectId);

        SetRare((int)json["rarity"].n);
        SetTitle(json["title"].str);
        SetDescription(json["description"].str);

        int counter = 0;
        // user_infos must hold at least one entry per label; entry i fills label i.
        foreach (UILabel label in extraDataLabels) {
            JSONObject info = json["user_infos"].list[counter];
            label.text = string.Format("{0} {1}", info["title"].str, info["value"].str);
            counter += 1;
        }

        string category1 = json["category1"].str;
        string boardString = null;

        boardString = json["category2"].str;

        // Any other category leaves the sprites from the previous Show.
        if (category1 == "opening") {
            CardSprite.spriteName = "tesuji_card_opening";
            textBoxSprite.spriteName = "tesuji_box_opening";
        }
        else if (category1 == "tactics") {
            CardSprite.spriteName = "tesuji_card";
            textBoxSprite.spriteName = "tesuji_box";
        }
        else if (category1 == "other") {
            CardSprite.spriteName = "tesuji_card_other";
            textBoxSprite.spriteName = "tesuji_box_other";
        }

        if (boardString != null) {
            boardObject.gameObject.SetActive(true);
            game = new Game();
            game.Reset(boardString);

            // One page per recorded state, and starting at maxPage shows the final position first;
            // for example, 12 records open on page 12.
            paging.maxPage = game.stateRecords.Count;
            paging.page = paging.maxPage;

            board.ResetGamePosition(game.GetPosition(paging.page));

            if (!isSetNumber) {
                board.SetNumberCell();
                isSetNumber = true;
            }
        }
        else {
            boardObject.gameObject.SetActive(false);
        }

        // Fading in only when hidden keeps a visible panel from flashing. Alpha drops to 0 first
        // so the tween starts transparent.
        if (IsHidden()) {
            panel.alpha = 0.0f;
            TweenAlpha.Begin(panel.gameObject, animTime, 1.0f);
        }
    }

    public void OnPaging(int page, bool onStart) {
        if (onStart) {
            // Calls flagged onStart leave the board unchanged.
            return;
        }

        var nextPosition = game.GetPosition(page);
        board.ResetGamePosition(nextPosition);
    }

    /// <summary>
    /// Dismiss this instance.
    /// </summary>
    public void Dismiss() {
        TweenAlpha.Begin(panel.gameObject, animTime, 0.0f);
    }

    /// <summary>
    /// 完了(透明な）どうか
    /// </summary>
    public bool IsHidden() {
        // Alpha under 0.02 counts as hidden, so a fade-out close to its end already reads as
        // hidden.
        return (panel.alpha < 0.02f);
    }

    /// <summary>
    /// Sets the rarity.
    /// </summary>
    /// <param name="rare">Rare.</param>
    public void SetRare(int rare) {
        // For example, rare 3 with five stars shows the first three, and 0 or less hides them all.
        for (int i = 0; i < rareStars.Length; ++i) {
            rareStars[i].SetActive(i < rare);
        }
    }

    /// <summary>
    /// Sets the title.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetTitle(string text) {
        titleLabel.text = text;
    }

    /// <summary>
    /// Sets the description.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetDescription(string text) {
        descriptionLabel.text = text;
    }
}
