/*
 * Builds the room background. It sizes the background to cover the screen, picks the room texture
 * from RoomDataUtils.selectedRoomType, swaps the window and TV textures by time of day, and spawns
 * item images from the static tables. The three tables are parallel: a row per room type, with
 * entry i in each row describing the same item. ShowRoom can be called again because it first
 * destroys the items it spawned earlier, which it finds by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class RoomBg : MonoBehaviour {

	private const string SOME_ITEM_NAME = "someItem";

	public bool isTitleBg;
	public RoomDataUtils roomDataUtils;
	public RawImage bgRawImage;
	public RawImage windowRawImage;
	public RawImage tvRawImage;
	public RawImage someRawImagePrefab;

	/// <summary>
	/// Row 0 is the normal room's three items. Row 1 is empty, so that room type spawns no items.
	/// </summary>
	private static string[][] itemImageFileNameArray = {
		new string[] {"Textures/room_bg/room_table2_01", "Textures/room_bg/room_table_01", "Textures/room_bg/room_towel_01"},
		new string[] {}
	};

	private static Vector2[][] itemImagePositionArray = {
		new Vector2[] {new Vector2(156f, 14f), new Vector2(-180f, -185f), new Vector2(228f, -236f)},
		new Vector2[] {}
	};

	private static Vector2[][] itemImageSizeArray = {
		new Vector2[] {new Vector2(308f, 294f), new Vector2(318f, 171f), new Vector2(289f, 168f)},
		new Vector2[] {}
	};

	private DayType dayType;

	//---------------------------------------
	private static Texture2D GetRoomTexture (RoomType roomType) {

		switch (roomType) {

		case RoomType.RoomTypeNormal:
			return Resources.Load ("Textures/room_bg/room_bg_01") as Texture2D;

		// Every room type other than the normal one gets the second background.
		default:
			return Resources.Load ("Textures/room_bg/room_bg_02") as Texture2D;

		}
	}


	//---------------------------------------
	void Start () {
		// newX is the canvas width at the screen's aspect ratio. If it exceeds 640, the image
		// widens to it and the height grows by the same factor. For example, newX = 800 gives
		// width 800 and a height of 1.25 × CANVAS_HEIGHT.
		float newX = Utils.CANVAS_HEIGHT * Screen.width / Screen.height;
		float newY = Utils.CANVAS_HEIGHT;
		float width = 640f;
		if (width < newX) {
			width = newX;
			newY = width * Utils.CANVAS_HEIGHT / 640f;
		}
		bgRawImage.rectTransform.sizeDelta = new Vector2 (width, newY);

		ShowRoom ();
	}

	//---------------------------------------
	private IEnumerator ShowRoomCoroutine () {
		// Defers the rebuild until the current frame has finished rendering.
		yield return new WaitForEndOfFrame ();
		ShowRoom ();
	}

	//---------------------------------------
	void Update () {
	}

	//---------------------------------------
	public void SyncDayTime (bool isForce = false) {
		DayType newDayType = GameTimeUtils.GetNowDayType ();
		// Textures are reloaded only when the day period changes, unless isForce is set. ShowRoom
		// forces it so the first call always loads them.
		if (!isForce && this.dayType == newDayType) {
			return;
		}

		this.dayType = newDayType;

		string windowPath, tvPath;

		switch (this.dayType) {
		case DayType.DayTypeMorning:
			windowPath = "Textures/room_bg/room_window_morning_01";
			tvPath = "Textures/room_bg/room_tv_morning_01";
			break;
		case DayType.DayTypeEvening:
			windowPath = "Textures/room_bg/room_window_afternoon_01";
			tvPath = "Textures/room_bg/room_tv_afternoon_01";
			break;
		case DayType.DayTypeNight:
		default:
			windowPath = "Textures/room_bg/room_window_night_01";
			tvPath = "Textures/room_bg/room_tv_night_01";
			break;
		}

		this.windowRawImage.texture = Resources.Load (windowPath) as Texture2D;
		this.tvRawImage.texture = Resources.Load (tvPath) as Texture2D;
	}


	//---------------------------------------
	public void ShowRoom () {

		roomDataUtils.LoadData ();
		this.bgRawImage.texture = GetRoomTexture (RoomDataUtils.selectedRoomType);
		this.SyncDayTime (true);


		// The enum value is used as a row index into the item tables. They have two rows, so only
		// values 0 and 1 have entries.
		int selectedRoomTypeInt = (int) RoomDataUtils.selectedRoomType;

		// 動的に生成したものを削除
		for (int i = 0; i < this.transform.childCount; i++) {
			Transform childTransform = this.transform.GetChild (i);
			if (childTransform.name.Equals (RoomBg.SOME_ITEM_NAME)) {
				Destroy (childTransform.gameObject);
			}
		}

		// The title background keeps no items and no TV. It returns after the old items are
		// cleared.
		if (this.isTitleBg) {
			this.tvRawImage.gameObject.SetActive (false);
			return;
		}

		// Each clone gets the marker name so the next ShowRoom removes it. It copies rotation and
		// scale from the prefab, and takes position and size from the tables at the same index.
		for (int i = 0; i < itemImageFileNameArray[selectedRoomTypeInt].Length; i++) {
			GameObject someObj = GameObject.Instantiate (this.someRawImagePrefab.gameObject);
			someObj.SetActive (true);

			someObj.name = RoomBg.SOME_ITEM_NAME;
			someObj.transform.SetParent (this.someRawImagePrefab.transform.parent);
			// Last sibling draws on top of the earlier siblings, including the background.
			someObj.transform.SetAsLastSibling ();

			RectTransform rect = someObj.GetComponent<RectTransform> ();
			rect.localRotation = this.someRawImagePrefab.rectTransform.localRotation;
			rect.localScale = this.someRawImagePrefab.rectTransform.localScale;
			rect.anchoredPosition = itemImagePositionArray[selectedRoomTypeInt][i];
			rect.sizeDelta = itemImageSizeArray[selectedRoomTypeInt][i];

			RawImage rawImage = someObj.GetComponent<RawImage> ();
			rawImage.texture = Resources.Load (itemImageFileNameArray[selectedRoomTypeInt][i]) as Texture2D;
		}
	}

}
