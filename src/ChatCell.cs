// One template chat or comment line ({"id", "text"}) of the in-game popups; a tap runs ClickOnLabel.
using System;
using VelteVia;

public class ChatCell : JSONCell
{
	public UILabel chatText;
	public Action ClickOnLabel;
	public int id;

	public override void SetData(JSONObject json)
	{
		id = (int)json["id"].n;
	}

	public void OnClick()
	{
		ClickOnLabel();
	}
}
