/*
 * Plays a tactics banner. Start stacks this panel above any sibling tactics panels, and SetTactics
 * fills in one of two layout entries, plays its animation scaled to the given duration and
 * destroys the object when that time ends.
 */
using UnityEngine;

public class TacticsEffect : MonoBehaviour {

	private const int LIMIT_DEPTH = 9;

	[System.Serializable]
	public class TacticsEntry {
		public string animationName;
		public string bgSpriteName;
		public Color bgColor;
		public Vector3 bgPos;
		public Vector3 titlePos;
	}

    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UISprite bgSprite;
    [SerializeField] private TacticsEntry[] entries;

	public void Start() {
		transform.localScale	= Vector3.one;

		// The search includes this object, so a single result means no other banner shares the
		// parent.
		TacticsEffect[]	tactics	= transform.parent.GetComponentsInChildren<TacticsEffect>();
		if(tactics == null || tactics.Length == 1)
			return;

		int maxDepth=0;
		foreach(TacticsEffect tactic in tactics) {
			int	depth	= tactic.GetComponent<UIPanel>().depth;
			maxDepth	= Mathf.Max(depth, maxDepth);
		}

		// One above the deepest panel, its own included, capped at 9: depths 3 and 5 give 6, and a
		// deepest 9 stays 9.
		transform.GetComponent<UIPanel>().depth	= Mathf.Min(maxDepth + 1, LIMIT_DEPTH);
	}

    public void SetTactics(string titleText, float sec = 1.5f, int type = 0)
    {
        // Any type outside 0 or 1 is clamped to the nearer entry.
        if (type < 0)
        {
            type = 0;
        }
        if (type > 1)
        {
            type = 1;
        }
        var setting = this.entries [type];

        this.bgSprite.spriteName = setting.bgSpriteName;
        this.bgSprite.transform.localPosition = setting.bgPos;
        this.bgSprite.color = setting.bgColor;
        this.bgSprite.MakePixelPerfect();

        this.titleLabel.text = titleText;
        this.titleLabel.transform.localPosition = setting.titlePos;

        // A zero duration would make the speed below infinite; 0.01 gives speed 150 and an almost
        // immediate destroy.
        if (sec == 0) {
            sec = 0.01f;
        }

        this.GetComponent<Animation>().clip = this.GetComponent<Animation>().GetClip (setting.animationName);
        foreach( AnimationState state in GetComponent<Animation>()) {
            // Speed 1.5 / sec is normal rate for the default 1.5 seconds and double for 0.75.
            state.speed = 1.5f / sec;
        }
        GetComponent<Animation>().Play();
        Object.Destroy(this.gameObject, sec);
    }
}
