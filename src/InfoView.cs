// The collection screen: one CollectionCell per card of API.UserEffectList; ShowCollection(tag) opens CollectionPanel on that card.
using System.Collections.Generic;
using UnityEngine;
using VelteVia;

/// <summary>
/// Loads the user's effect cards and makes one cell per card, whose tag is its index. Only owned
/// cards are enabled and clickable. A tap opens the panel on that card. Back closes the panel
/// first, then leaves the scene.
/// </summary>
public class InfoView : MonoBehaviour
{
	[SerializeField] UIGrid grid;
	[SerializeField] GameObject cellPrefab;
	[SerializeField] CollectionPanel collectionPanel;
	List<JSONObject> cards;

	void Start()
	{
		// Cells appear only once the response arrives. On an error none are made and cards stays
		// null.
		new HTTPWWW().SimpleJSONGetURL(WebServerEnvironment.API.UserEffectList(), (json) => {
			cards = json["effects"].list;
			for (int i = 0; i < cards.Count; i++) {
				var go = Instantiate(cellPrefab);
				NGUIUtility.NormalizeTransform(go, grid.gameObject);
				var cell = go.GetComponent<CollectionCell>();
				// ShowCollection uses this index into cards.
				cell.SetTag(i);
				cell.SetTitle(cards[i]["title"].str);
				cell.SetEnable(cards[i]["owned"].b);
				cell.SetCanClick(cards[i]["owned"].b);
			}
			grid.Reposition();
		});
	}

	public void ShowCollection(int tag)
	{
		GameBGM.SoundEffect().PlayOK();
		collectionPanel.Show(cards[tag]);
	}

	void Update()
	{
		BackManager.sharedInstance.BackInUpdate(() => {
			GameBGM.SoundEffect().PlayCancel();
			// The first back closes an open panel; the next back leaves the scene.
			if (!collectionPanel.IsHidden()) {
				collectionPanel.Dismiss();
			} else {
				SceneManager.Instance.LoadOldScene();
			}
		}, null);
	}
}
