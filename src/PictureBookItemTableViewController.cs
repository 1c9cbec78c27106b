/*
 * Fills the picture-book table with one entry per friend index. Entries missing from the obtained
 * dictionary get placeholder text, and each row height is measured from its explanation before the
 * contents refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class PictureBookItemTableViewController : TableViewController<PictureBookItemData> {
	public Text explanationTextDummy;

	public void LoadData() {
		tableData = new System.Collections.Generic.List<PictureBookItemData>();

		for(int i = 0; i < FriendDataUtils.FRIEND_NUM; ++i) {
			PictureBookItemData data = new PictureBookItemData();
			data.texture = FriendDataUtils.GetFriendSprite(i).texture;
			if(CommonData.friendGettingInfoDictionary.ContainsKey(i)) {
				data.isGotten = true;
				data.name = FriendDataUtils.GetFriendName(i);
				data.explanation = FriendDataUtils.GetFriendExplanation(i);
			} else {
				data.isGotten = false;
				data.name = "？？？";
				data.explanation = "？？？";
			}
			// The hidden text component is used only to measure the wrapped height of each
			// explanation.
			explanationTextDummy.text = data.explanation;
			// Adds 96 units of fixed layout to the text height, with a floor of 180: a 60-unit
			// text gives 180, a 120-unit text gives 216.
			data.cellHeight = System.Math.Max(explanationTextDummy.preferredHeight + 15 + 37 + 22 + 22, 180);

			// データをテーブルに追加する
			tableData.Add(data);
		}
		UpdateContents();
	}

	protected override float CellHeightAtIndex(int index) {
		return tableData[index].cellHeight;
	}
}
