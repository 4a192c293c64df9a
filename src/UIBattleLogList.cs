/*
 * Opens and closes a battle log window. Opening first broadcasts a blur snapshot request, then
 * plays the showing animation. It then rebuilds one row per log line, newest first, clears the
 * new-log flag, and resizes the grid's rect to fit the rows.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBattleLogList : GameViewBehaviour, IDisplayBattleLog {

	public GameObject battlelogRowPrefab;
	public RectTransform list;
	
	public void OnBattleLogShow() {

		BroadcastToAllGameObjectsWithInterface<ITakeBlurSnapshotHandler>((x, y) => {
			x.OnTakeBlurSnapshot();	
		});

		animator.SetBool("showing", true);
		GenerateContent();


	}

	void GenerateContent() {
		foreach (Transform row in list) {
			Destroy(row.gameObject);
		}
		// Destroy only takes effect at the end of the frame, so detaching is needed to keep the
		// old rows out of childCount below.
		list.DetachChildren();

		StaticGameUtility.newBattleLog = false;

		// Reverse puts the last appended line at the top.
		foreach (StaticGameUtility.BattleLogLine logLine in StaticGameUtility.battleLog.AsEnumerable().Reverse()) {
			GameObject obj = Instantiate(battlelogRowPrefab);

			UIBattleLogRow row = obj.GetComponent<UIBattleLogRow>();

			row.SetBattleLog(logLine);

			obj.transform.SetParent(list);
			obj.SetActive(true);
		}

		GridLayoutGroup gridLayoutGroup = list.GetComponentInChildren<GridLayoutGroup>();


		int count = gridLayoutGroup.transform.childCount;
		// With 3 rows, a cell height of 50, spacing 10 and padding 5+5, the height is 150+20+10 =
		// 180.
		float desiredHeight = count * gridLayoutGroup.cellSize.y + (count - 1) * gridLayoutGroup.spacing.y + gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom;

		Vector2 offsetMax = gridLayoutGroup.GetComponent<RectTransform>().offsetMax;
		Vector2 offsetMin = gridLayoutGroup.GetComponent<RectTransform>().offsetMin;
		// The top edge stays fixed and the bottom is placed desiredHeight below it.
		offsetMin.y = offsetMax.y - desiredHeight;
		gridLayoutGroup.GetComponent<RectTransform>().offsetMin = offsetMin;
	}


	public void OnHideBattleLogWindow() {
		animator.SetBool("showing", false);
	}

}
