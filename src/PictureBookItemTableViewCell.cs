/*
 * A list cell for one picture-book entry. The icon always shows the real texture, but entries not
 * yet obtained use the mosaic material, and the labels show whatever text the data holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureBookItemData {
	public bool isGotten;
	public Texture2D texture;
	public string name;
	public string explanation;
	/// <summary>
	/// Row height used by the table, computed by the controller from the explanation text.
	/// </summary>
	public float cellHeight;
}

public class PictureBookItemTableViewCell : TableViewCell<PictureBookItemData> {
	[SerializeField]
	private RawImage iconImage;
	[SerializeField]
	private Text nameLabel;
	[SerializeField]
	private Text explanationLabel;
	[SerializeField]
	private Material normalMaterial;
	[SerializeField]
	private Material mozaicMaterial;

	public override void UpdateContent(PictureBookItemData itemData) {
		iconImage.texture = itemData.texture;
		if(itemData.isGotten) {
			iconImage.material = normalMaterial;
		} else {
			iconImage.material = mozaicMaterial;
		}
		nameLabel.text = itemData.name;
		explanationLabel.text = itemData.explanation;
	}
}
