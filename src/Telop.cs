// The top banner ("telop"): a notice or a friend challenge with accept/reject, and the server's ticker text.
using System;
using UnityEngine;
using VelteVia;

public class Telop : SingletonMonoBehaviour<Telop>
{
	[SerializeField] GameObject notice;
	[SerializeField] UILabel messageLabel;
	[SerializeField] UITexture avatar;
	[SerializeField] GameObject challengeButtons;
	[SerializeField] GameObject closeButton;
	[SerializeField] UILabel textLabel;

	public Action avatarAction;
	/// <summary>
	/// SetNotice sets tapAction and closeAction. SetChallengeNotice clears those two and sets
	/// acceptAction and rejectAction, which SetNotice leaves as they were.
	/// </summary>
	Action tapAction, closeAction, acceptAction, rejectAction;
	/// <summary>
	/// shown holds the visibility last asked for, and challengeHidden masks it without changing it.
	/// </summary>
	bool shown, challengeHidden;

	public void SetNotice(string message, string image_url = null, Action tapAction = null, Action closeAction = null)
	{
		SetContent(message, image_url, false);
		this.tapAction = tapAction;
		this.closeAction = closeAction;
	}

	public void SetChallengeNotice(string name, int rating, string icon_url, string game_mode_display_name, Action accept, Action reject)
	{
		SetContent(string.Format("{0} ({1}) challenges you: {2}", name, rating, game_mode_display_name), icon_url, true);
		tapAction = closeAction = null;
		acceptAction = accept;
		rejectAction = reject;
	}

	void SetContent(string message, string image_url, bool challenge)
	{
		messageLabel.text = message;
		avatar.mainTexture = null;
		if (!string.IsNullOrEmpty(image_url)) {
			// The texture is assigned when the download's callback runs; until then the avatar
			// stays empty, since it was cleared just above.
			new HTTPWWW().GetImage(image_url, (tex) => { avatar.mainTexture = tex; });
		}
		challengeButtons.SetActive(challenge);
		closeButton.SetActive(!challenge);
	}

	// While a game runs (SetChallengeHidden(true)) the banner stays hidden and shows again after it.
	public void ShowNotice(bool show, bool animated)
	{
		shown = show;
		notice.SetActive(show && !challengeHidden);
	}

	public void SetChallengeHidden(bool hidden)
	{
		challengeHidden = hidden;
		// Reapplying the stored shown value lets SetChallengeHidden(false) bring back a banner
		// that was shown before it was hidden.
		ShowNotice(shown, false);
	}

	public void SetText(string text)
	{
		textLabel.text = text;
	}

	public void ClickNotice()
	{
		if (tapAction != null) tapAction();
	}

	public void ClickClose()
	{
		ShowNotice(false, true);
		if (closeAction != null) closeAction();
	}

	public void ClickAccept()
	{
		ShowNotice(false, true);
		// acceptAction is called with no null check, so SetChallengeNotice must have set it; the
		// same holds for rejectAction below.
		acceptAction();
	}

	public void ClickReject()
	{
		ShowNotice(false, true);
		rejectAction();
	}

	public void ClickAvatar()
	{
		if (avatarAction != null) avatarAction();
	}
}
