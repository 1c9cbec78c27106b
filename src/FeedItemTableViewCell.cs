/*
 * Shows one feed's icon, name, explanation and price, and passes a buy tap to the game scene
 * manager at most once per content update.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedItemTableViewCell : TableViewCell<FeedItemData> {

	[SerializeField] private RawImage iconImage;
	[SerializeField] private Text nameLabel;
	[SerializeField] private Text explanationLabel;
	[SerializeField] private Text priceLabel;
	[SerializeField] private Button buyButton;

	[SerializeField] private GameSceneManager gameSceneManager;

	private FeedItemData itemData;

	private bool isClickBuyButton;
	
	public override void UpdateContent (FeedItemData itemData){

		this.itemData = itemData;

		isClickBuyButton = false;

		iconImage.texture = itemData.texture;
		nameLabel.text = itemData.name;
		explanationLabel.text = itemData.explanation;
		priceLabel.text = itemData.price + string.Empty;

		// Buying is enabled only when money covers the price at the time the cell is filled.
		buyButton.interactable = CommonData.money >= itemData.price;

	}
	
	/// <summary>
	/// isClickBuyButton blocks repeated taps until UpdateContent resets it for the next data.
	/// </summary>
	public void OnClickBuyButton (){
	
		//二重発動阻止
		if(isClickBuyButton){
			return;
		}

		SoundUtils.PlayButtonSE ();

		gameSceneManager.OnBuyFeed (itemData.feedType);

		isClickBuyButton = true;
		
	}
}
