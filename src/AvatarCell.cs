/*
 * Displays one selectable avatar choice built from a JSON entry. SetData stores the entry, starts
 * the icon download from url, shows the Twitter or Facebook badge based on the entry's id, and
 * sets the selected background from its "selected" flag. LoadIcon reads url, so url has to be
 * assigned before SetData.
 */
using UnityEngine;
using VelteVia;

public class AvatarCell : JSONCell {
	[SerializeField]
	UITexture texture;
	
	[SerializeField]
	UISprite BGSprite;
	
	[SerializeField]
	GameObject TWSprite;
	
	[SerializeField]
	GameObject FBSprite;
	
	JSONObject json;
	
	public System.Action action;
	public string url;
	
	public void SetBGOn( bool on ) {
		BGSprite.spriteName = on ? "icon_select" : "icon_base";
		this.GetComponentInChildren<UIButton>().normalSprite = BGSprite.spriteName;
		BGSprite.spriteName = on ? "icon_select" : "icon_base";
	}
	
	public string GetID() {
		return json["id"].str;
	}

	public void LoadIcon() {
		// The id "none" clears the texture and skips the download.
		if( GetID() == "none" ) {
			texture.mainTexture = null;
		}
		else {
			var http = new HTTPWWW();
			// The request is tagged "cell" and cached. A failed download leaves whatever texture
			// was already shown.
			http.SemafoTag( "cell" ).Cache( true ).GetURL ( url, (WWW www) => {
				if( string.IsNullOrEmpty( www.error ) ) {
					texture.mainTexture = www.texture;
				}
			}); 
		}
	}
	public void ReloadIcon() {
		// The cached copy is dropped first so that LoadIcon fetches url again instead of reusing
		// it.
		HTTPWWW.RemoveCache( url );
		LoadIcon();
	}
	
	public override void SetData ( JSONObject json ) {
		this.json = json;
		LoadIcon();
		switch( GetID() ) {
		case "twitter":
			TWSprite.SetActive( true );
			FBSprite.SetActive( false );
			break;
		case "facebook":
			TWSprite.SetActive( false );
			FBSprite.SetActive( true );
			break;
		default:
			TWSprite.SetActive( false );
			FBSprite.SetActive( false );
			break;
		}
		
		SetBGOn( json["selected"].b );
	}
	
	
	public void Select() {
		// action must be assigned before Select is called, because invoking a null delegate
		// throws.
		action();
	}
}
