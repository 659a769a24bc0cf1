/*
 * Shows the daily login bonus. Show fills the two message labels, marks the earlier days as
 * finished and today's day as done, and opens the second panel half a second later. SetTexturePath
 * downloads a background and the bonus pictures for the day. It picks the normal layout for days 1
 * to 6 and the final layout for day 7, and calls its success action once the background picture is
 * set.
 */
using System;
using ExtensionsDelayAction;
using SpicyPixel.Threading.Tasks;
using UnityEngine;

public class LoginBonus : MonoBehaviour
{
	[SerializeField]
	private GameObject Panel1;
	[SerializeField]
	private GameObject Panel2;
	[SerializeField]
	private GameObject[] day;
	[SerializeField]
	private GameObject BonusNormal;
	[SerializeField]
	private GameObject BonusSemi;
	[SerializeField]
	private GameObject BonusFinal;
	[SerializeField]
	private UILabel Message1;
	[SerializeField]
	private UILabel Message2;

	private int processCount;

	private int maxProcess;

	private Action downloadSuccess;

	private Texture2D panel2NowTexture;

	private Texture2D panel2NextTexture;

	public void Close ()
	{
		GameBGM.SoundEffect().PlayCancel ();
		Destroy(gameObject);
	}

	public void Show(string message1,string message2,int daycount){
		SetMessage (message1,message2);
		ShowPanel1 (daycount);
	}

	/// <summary>
	/// imagePath holds the background URL at index 0 and the bonus URLs after it. Days 1 to 6 read
	/// indexes 1 and 2, day 7 reads index 1, and any other dayCount activates no bonus layout.
	/// </summary>
	public void SetTexturePath (string[] imagePath,int dayCount, Action successAction)
	{
		processCount = 0;
		maxProcess = imagePath.Length;
		downloadSuccess = successAction;

		var bgPanel = Panel1.transform.FindChild ("BGs/Contents/BGPanel");
		var bgTexture = bgPanel.gameObject.GetComponent<UITexture> ();
		// Only this request uses process number 100, so successAction fires when the background
		// arrives and not when the bonus pictures do. An empty path returns before any request, so
		// successAction is not called from here.
		UpdateTexture (imagePath [0], 100, bgTexture);

		UITexture nowTexture = null;
		UITexture nextTexture = null;

		switch (dayCount) {
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			BonusNormal.gameObject.SetActive (true);
			nowTexture = BonusNormal.transform.FindChild ("Now").GetComponent<UITexture> ();
			nextTexture = BonusNormal.transform.FindChild ("Next").GetComponent<UITexture> (); 
			// The snapped variant resizes the widget to the texture's pixel size, so a 256x128
			// picture makes the widget 256x128.
			UpdateTextureWithSnap (imagePath [1], 200, nowTexture);
			UpdateTextureWithSnap (imagePath [2], 200, nextTexture);
			break;
		case 7:
			BonusFinal.gameObject.SetActive (true);
			nowTexture = BonusFinal.transform.FindChild ("Now").GetComponent<UITexture> ();
			UpdateTexture (imagePath [1], 200, nowTexture);
			break;
		}
	}


	private void UpdateTexture (string imageURL,int processNum,UITexture uitexture)
	{
		if (string.IsNullOrEmpty (imageURL)) {
			return;
		}

		var http = new HTTPWWW ();
		// The callback shows the widget only once a texture arrives, so the widget stays in its
		// prior state until then.
		http.C (true).R (true).GetImage (imageURL, ( Texture2D texture ) => {
			uitexture.gameObject.SetActive(true);
			uitexture.mainTexture = texture;
			if ( processNum == 100 )
				downloadSuccess();
		} );
	}

	private void UpdateTextureWithSnap (string imageURL,int processNum,UITexture uitexture)
	{
		if (string.IsNullOrEmpty (imageURL)) {
			return;
		}

		var http = new HTTPWWW ();
		http.C (true).R (true).GetImage (imageURL, ( Texture2D texture ) => {
			uitexture.gameObject.SetActive(true);
			uitexture.mainTexture = texture;
			uitexture.SetDimensions( texture.width,texture.height );
			if ( processNum == 100 )
				downloadSuccess();
		} );
	}


	/// <summary>
	/// Panel2 opens 0.5 seconds after Panel1, through a DelayAction tied to this component.
	/// </summary>
	private void ShowPanel1 (int daycount)
	{
		Panel1.gameObject.SetActive (true);
		ShowDoneFinished (daycount);
		ShowDoneAnim (daycount);

		ExtensionsDelayAction.DelayAction.Delay(this, () => {
			ShowPanel2(daycount);
		}, 0.5f);
	}

	private void SetMessage (string msg1, string msg2)
	{
		Message1.text = msg1;
		Message2.text = msg2;
	}

	private void ShowPanel2 (int daycount)
	{
		Panel2.gameObject.SetActive (true);
	}

	private void ShowDoneFinished (int daycount)
	{
		// Marks every day before today as finished: daycount 3 activates DoneFinish on day[0] and
		// day[1]. daycount must be between 1 and day.Length.
		for (int i = 0; i < daycount - 1; i++) {
			var sunpanel1 = day [i].transform.FindChild ("BG1Game");
			var sunpanel2 = sunpanel1.FindChild ("DoneFinish");
			sunpanel2.gameObject.SetActive (true);
		}
	}

	private void ShowDoneAnim (int daycount)
	{
		// Today's entry sits at index daycount - 1, so day 1 uses day[0].
		var sunpanel1 = day [daycount - 1].transform.FindChild ("BG1Game");
		var sunpanel2 = sunpanel1.FindChild ("Done");
		sunpanel2.gameObject.SetActive (true);
	}
}
