/*
 * Keeps the selected room and the list of owned rooms in statics. Their setters save each change
 * through CommonData.SaveOneData at once, and LoadData reads them back from PlayerPrefs once per
 * process. The owned list is stored as JSON through the Serialization<int> wrapper. The static
 * lookups map a RoomType to its icon, name, explanation and price. The normal room is matched
 * explicitly, and every other value takes the default branch.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomDataUtils : MonoBehaviour {

	/// <summary>
	/// Store lists built from this count include only room type 0.
	/// </summary>
	public const int ROOM_TYPE_NUM = 1;

	private const string PREFS_KEY_SELECTED_ROOM_TYPE = "selectedRoomType";
	private const string PREFS_KEY_GOTTEN_ROOM_TYPE = "gottenRoomType";

	private static RoomType _selectedRoomType = RoomType.RoomTypeNormal;
	public static RoomType selectedRoomType {
		get {
			return _selectedRoomType;
		}
		set {
			_selectedRoomType = value;
			// Assigning the backing field directly, as LoadData does, skips this save.
			CommonData.SaveOneData (PREFS_KEY_SELECTED_ROOM_TYPE, (int)value);
		}
	}

	private static List<int> _gottenRoomTypeList;
	public static List<int> gottenRoomTypeList {
		get {
			return _gottenRoomTypeList;
		}
		set {
			_gottenRoomTypeList = value;
			CommonData.SaveOneData (PREFS_KEY_GOTTEN_ROOM_TYPE, JsonUtility.ToJson (new Serialization<int> (value)));
		}
	}

	private static bool isLoaded = false;

	//---------------------------------------
	void Start () {
		this.LoadData ();
	}

	//---------------------------------------
	public void LoadData () {

		// isLoaded is static, so later instances and calls reuse the data already read. If loading
		// throws, it stays false and the next call retries.
		if (RoomDataUtils.isLoaded) {
			return;
		}

		try {
			if (PlayerPrefs.HasKey (RoomDataUtils.PREFS_KEY_SELECTED_ROOM_TYPE)) {
				RoomDataUtils._selectedRoomType = (RoomType)PlayerPrefs.GetInt (RoomDataUtils.PREFS_KEY_SELECTED_ROOM_TYPE);
			}
			else {
				RoomDataUtils._selectedRoomType = RoomType.RoomTypeNormal;
			}

			if (PlayerPrefs.HasKey (RoomDataUtils.PREFS_KEY_GOTTEN_ROOM_TYPE)) {
				string str = PlayerPrefs.GetString (RoomDataUtils.PREFS_KEY_GOTTEN_ROOM_TYPE);
				// The saved JSON is the wrapper produced by the gottenRoomTypeList setter, turned
				// back into a list.
				RoomDataUtils._gottenRoomTypeList = JsonUtility.FromJson<Serialization<int>>(str).ToList ();
			}
			else {
				// With nothing saved, the player owns only the normal room.
				RoomDataUtils._gottenRoomTypeList = new List<int> ();
				RoomDataUtils._gottenRoomTypeList.Add ((int)RoomType.RoomTypeNormal);
			}

			RoomDataUtils.isLoaded = true;
		}
		catch (System.Exception e) {
			Debug.LogException (e);
		}
	}


	//-------------------------------------------
	public static void AddGottenRoom (RoomType roomType) {

		// すでに取得している場合は処理しない
		if (RoomDataUtils._gottenRoomTypeList.Contains ((int)roomType)) {
			return;
		}

		RoomDataUtils._gottenRoomTypeList.Add ((int)roomType);
		// Reassigning the same list runs the setter, which saves the updated list.
		RoomDataUtils.gottenRoomTypeList = RoomDataUtils._gottenRoomTypeList;
	}

	//-------------------------------------------
	public static Texture2D GetRoomIcon (RoomType roomType) {
		switch (roomType) {
		case RoomType.RoomTypeNormal:
		default:
			return Resources.Load ("Textures/ico_room_morning") as Texture2D;
		}
	}

	//-------------------------------------------
	public static string GetRoomName (RoomType roomType) {
		switch (roomType) {
		case RoomType.RoomTypeNormal:
			return "こども部屋";
		default:
			return "高級寝室";
		}
	}

	//-------------------------------------------
	public static string GetRoomExplanation (RoomType roomType) {
		switch (roomType) {
		case RoomType.RoomTypeNormal:
			return "モッフンの初めての一人部屋";
		default:
			return "ホテルのスウィートルームのような部屋";
		}
	}

	//-------------------------------------------
	public static int GetRoomPrice (RoomType roomType) {
		switch (roomType) {
		case RoomType.RoomTypeNormal:
			return 0;
		default:
			// Any room other than the normal one costs 500. The normal room is free.
			return 500;
		}
	}

}
