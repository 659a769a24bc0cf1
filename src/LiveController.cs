/*
 * Drives the live games screen. Start sets up music, analytics and the cell manager but loads
 * nothing. LoadLiveGame, reached from Referesh or a paging event, fetches the current page and
 * hands the game list to the cell manager for display.
 */
using VelteVia;
using UnityEngine;
using WebServerEnvironment;

public class LiveController : MonoBehaviour
{
	[SerializeField]
	private UILabel playersLabel;
	[SerializeField]
	private UIScrollView ScrollView;
	[SerializeField]
	private Paging paging;
	[SerializeField]
	private GameObject CellPrefab;
	[SerializeField]
	private GameObject indicatorObject;
	private CellManager cellManager = new CellManager();
	private void Start()
	{
		SingletonMonoBehaviour<NoticeManager>.Instance.SetState("live");
		WebServerEnvironment.GoogleAnalytics.D().TrackSession(true).TrackAppview("live");
		GoogleAnalyticsV3.getInstance().LogScreen("live");
		ChessBGM.PlayLive(SingletonMonoBehaviour<GameBGM>.Instance);
		this.indicatorObject.SetActive(false);
		this.cellManager.SetCellPrefab(this.CellPrefab);
		this.cellManager.SetScrollView(this.ScrollView, true, true);
		this.playersLabel.text = "Players";
	}
	public void Back()
	{
		GameBGM.SoundEffect().PlayCancel();
		SingletonMonoBehaviour<SceneManager>.Instance.LoadOldScene();
	}
	public void Referesh()
	{
		GameBGM.SoundEffect().PlayOK();
		this.LoadLiveGame();
	}
	public void LoadLiveGame()
	{
		// The request uses the page number held by paging, so OnPaging ignores its arguments and
		// reloads whatever page paging now shows.
		new HTTPWWW().I(this.indicatorObject).SimpleGetURL(WebServerEnvironment.API.Live(this.paging.page), delegate(WWW www)
		{
			JSONObject response = new JSONObject(www.text);
			bool hasGames = response.HasField("games");
			// With no games field, the response itself is treated as the list, paging is hidden
			// and the players label keeps its previous text.
			System.Collections.ArrayList list = (!hasGames) ? response.list : response["games"].list;
			this.cellManager.SetJSONList(list, null);
			this.cellManager.LoadData(false);
			this.paging.gameObject.SetActive(hasGames);
			if (hasGames)
			{
				this.paging.maxPage = (int)response["max_page"].n;
				// The player count is rounded up, so 11.5 gives Players 12.
				this.playersLabel.text = "Players " + Mathf.Ceil(response["players"].n);
			}
		});
	}
	public void OnPaging(int page, bool onStart)
	{
		this.LoadLiveGame();
	}
	private void Update()
	{
		BackManager.sharedInstance.BackInUpdate(delegate
		{
			this.Back();
		}, null);
	}
}
