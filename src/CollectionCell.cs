/*
 * One list entry for a collection item. It stores a numeric tag and, when clicked, asks the
 * InfoView on the object named "00Info Scroll View" to show the collection with that tag.
 */
using UnityEngine;

public class CollectionCell : MonoBehaviour {
	[SerializeField]
	UISprite sprite;
	
	[SerializeField]
	UILabel label;
	
	int tag;
	
	public void SetTag( int tag ) {
		this.tag = tag;
	}
	
	public void SetTitle( string text ) {
		label.text = text;
	}
	public void Click() {
		InfoView infoView = GameObject.Find( "00Info Scroll View" ).GetComponent<InfoView>();
		infoView.ShowCollection( tag );
	}
	
	public void SetCanClick( bool enable ) {
		this.GetComponent<Collider>().enabled = enable;
	}
	
	public void SetEnable( bool enable ) {
		// Enabled shows sprite list01 and disabled shows list02. The button's normal sprite is
		// updated to match.
		sprite.spriteName = "info_collection_list0" + (enable ? "1" : "2");
		this.GetComponent<UIButton>().normalSprite = sprite.spriteName;
	}
}
