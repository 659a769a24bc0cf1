/*
 * Fills an NGUI grid with one cell per JSON record and keeps cells between loads for reuse.
 * Callers set the scroll view, prefab and records, then call LoadData to create missing cells,
 * hide extra ones, bind the rest and reset the layout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using VelteVia;
using ExtensionsDelayAction;

public class CellManager {
	private UIScrollView scrollView;
	private UIGrid grid;
	private UIPanel panel;
	private List<GameObject> cells = new List<GameObject>();
	private Func<int,GameObject> makeCell;
	private Action<GameObject, int> setCell;
	private int limit;

	public GameObject[] Cells() {
		return cells.ToArray();
	}

	public void SetScrollView(UIScrollView scrollView, bool set_grid = true, bool set_panel = true) {
		this.scrollView = scrollView;
		if (set_grid && grid == null) {
			grid = scrollView.GetComponentInChildren<UIGrid>();
		}
		if (set_panel && panel == null) {
			panel = scrollView.GetComponentInChildren<UIPanel>();
		}
	}

	public void SetPanel(UIPanel panel){this.panel = panel;}

	public void LoadData(bool fade = false) {
		// limit is the record count from the last SetJSONList; 3 cells and 5 records make two,
		// while 5 cells and 3 records give -2 and make none.
		var makeCount = limit - cells.Count;
		for (int i=0; i<makeCount; i++) {
			var cell = makeCell(limit + i);
			NGUIUtility.NormalizeTransform(cell, grid.gameObject);
			cells.Add(cell);
		}
		// Extra cells stay in the list but hidden, so a longer list later reuses them.
		for (int i=limit; i<cells.Count; i++) {
			cells[i].SetActive(false);
		}
		for (int i=0; i<limit; i++) {
			cells[i].SetActive(true);
			setCell(cells[i], i);
		}
		if (fade){
			panel.alpha = 0;
		}
		grid.Reposition();
		scrollView.ResetPosition();
		grid.Delay(()=>{
			if (fade){
				TweenAlpha.Begin(panel.gameObject, 0.3f, 1);
			}
		}, 0.01f);
	}

	public void SetCellPrefab(GameObject prefab){
		this.makeCell = (i) => {
			return UnityEngine.Object.Instantiate(prefab, new Vector3(1, 1, 1), Quaternion.identity) as GameObject;
		};
	}
	public void SetJSONList(ArrayList jsons, Action<GameObject, JSONObject> setCell = null) {
		
		this.SetJSONList((JSONObject[]) jsons.ToArray (typeof(JSONObject)), setCell);
	}
	public void SetJSONList(List<JSONObject> jsons, Action<GameObject, JSONObject> setCell = null) {
		
		this.SetJSONList(jsons.ToArray(), setCell);
	}
	
	public void SetJSONList(JSONObject[] jsons, Action<GameObject, JSONObject> setCell = null) {
		this.limit = jsons.Length;
		if (setCell != null){
			// Captures this array, so each LoadData binds cells to these records until SetJSONList
			// is called again.
			this.setCell = (obj, i) => {
				setCell(obj, jsons[i]);
			};
		}else{
			this.setCell = (obj, i) => {
				obj.GetComponent<JSONCell>().SetData(jsons[i]);
			};
		}
	}


}
