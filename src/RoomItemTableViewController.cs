/*
 * Builds the store list once from RoomDataUtils lookups for room types 0 to ROOM_TYPE_NUM − 1.
 * Every LoadData call then refreshes the cells, so changes in ownership, selection or money show
 * up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent (typeof(ScrollRect))]
public class RoomItemTableViewController : TableViewController<RoomItemData> {

	private bool isInitialized;

	//----------------------------------
	public void LoadData () {

		if (!this.isInitialized) {
			this.tableData = new List<RoomItemData> ();

			for (int i = 0; i < RoomDataUtils.ROOM_TYPE_NUM; i++) {
				RoomType roomType = (RoomType) i;
				this.tableData.Add (new RoomItemData () {
					roomType = roomType,
					texture = RoomDataUtils.GetRoomIcon (roomType),
					name = RoomDataUtils.GetRoomName (roomType),
					explanation = RoomDataUtils.GetRoomExplanation (roomType),
					price = RoomDataUtils.GetRoomPrice (roomType)
				});
			}

			this.isInitialized = true;
		}

		this.UpdateContents ();
	}

	//----------------------------------
	// cell height changer
	protected override float CellHeightAtIndex (int index) {
		return 180;
	}

}
