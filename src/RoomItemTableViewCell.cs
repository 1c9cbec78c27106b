/*
 * Fills one store row for a room. UpdateContent sets the icon and texts, then chooses between the
 * owned state and the buy state. In the owned state a change button is shown, enabled unless that
 * room is already selected. In the buy state the price and a buy button are shown. The buttons
 * forward the stored item's room type to GameSceneManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomItemTableViewCell : TableViewCell<RoomItemData> {

	[SerializeField]
	private RawImage iconImage;
	[SerializeField]
	private Text nameLabel;
	[SerializeField]
	private Text explanationLabel;
	[SerializeField]
	private Image priceIcon;
	[SerializeField]
	private Text priceLabel;
	[SerializeField]
	private Button buyButton;
	[SerializeField]
	private Button changeButton;

	[SerializeField]
	private GameSceneManager gameSceneManager;

	private RoomItemData itemData;

	//--------------------------------
	public override void UpdateContent(RoomItemData itemData) {
		this.itemData = itemData;

		this.iconImage.texture = itemData.texture;
		this.nameLabel.text = itemData.name;
		this.explanationLabel.text = itemData.explanation;

		// Reads the static owned list, which is null until RoomDataUtils.LoadData has run.
		if (RoomDataUtils.gottenRoomTypeList.Contains ((int)itemData.roomType)) {	// 取得しているか
			this.priceIcon.gameObject.SetActive (false);
			this.priceLabel.text = "所持";
			this.priceLabel.alignment = TextAnchor.MiddleCenter;

			this.buyButton.gameObject.SetActive (false);
			this.changeButton.gameObject.SetActive (true);
			this.changeButton.interactable = RoomDataUtils.selectedRoomType != itemData.roomType;
		}
		else {
			this.priceIcon.gameObject.SetActive (true);
			this.priceLabel.text = itemData.price + "";
			this.priceLabel.alignment = TextAnchor.MiddleRight;

			this.buyButton.gameObject.SetActive (true);
			this.changeButton.gameObject.SetActive (false);

			// With money 499 and price 500 the button is disabled. At 500 or more it is enabled.
			this.buyButton.interactable = CommonData.money >= itemData.price;
		}
	}

	//--------------------------------
	public void OnClickBuyButton () {
		SoundUtils.PlayButtonSE ();		
		this.gameSceneManager.OnBuyRoom (itemData.roomType);
	}

	//--------------------------------
	public void OnClickChangeButton () {
		SoundUtils.PlayButtonSE ();
		this.gameSceneManager.OnChangeRoom (itemData.roomType);
	}

}
