/*
 * Keeps a page index and reports each change through OnPaging, which receives the page and whether
 * the call came from Start as its first two parameters.
 */
using UnityEngine;
using SpicyPixel.Threading.Tasks;

public class Paging : MonoBehaviour
{
	public EventDelegate OnPaging;

	public int maxPage = -1;

	public int firstPage;

	public int page;

	bool onStart = true;

	public bool Latest() {
		return maxPage == page;
	}

	private void LoadPage(int page) {
		this.page = page;
		if ( OnPaging.isEnabled ) {
			OnPaging.parameters[0] = new EventDelegate.Parameter(page);
			OnPaging.parameters[1] = new EventDelegate.Parameter(onStart);
			OnPaging.Execute();
		}
	}

	void Start() {
		LoadPage(firstPage);
		onStart = false;
	}

	public void First() {
		LoadPage(0);
	}

	public void Previous() {
		// A negative page keeps stepping down; any other page stops at 0.
		if ( page < 0 )
			LoadPage(page - 1);
		else
			LoadPage(Mathf.Max(0, page-1));
	}

	public void Next() {
		// Page -1 stays at -1; any other page stops at maxPage.
		if ( page == -1 )
			LoadPage(-1);
		else
			LoadPage(Mathf.Min(maxPage, page+1));
	}

	public void Last() {
		LoadPage(maxPage);
	}
}
