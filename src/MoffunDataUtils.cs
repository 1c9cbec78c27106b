/*
 * Holds the character's colour channels, scale, mp, type and evolution end time in static fields.
 * Each value is saved to PlayerPrefs through CommonData.SaveOneData whenever its property is set.
 * LoadData reads every key once per run and fills in defaults for missing ones (colour
 * 255/255/255, minimum scale, mp 50, normal type); after a successful load, isLoaded makes later
 * calls return at once. The Change methods read the current value, apply a delta and clamp it
 * before writing back through the property, so each change is saved. ResetData clears the colour,
 * scale and mp keys and forces a reload, which leaves the type and evolution end time saved.
 */
using UnityEngine;
using System;

public class MoffunDataUtils : MonoBehaviour {

	private const string PREFS_KEY_MOFFUN_COLOR_RED = "moffunColorRed";
	private const string PREFS_KEY_MOFFUN_COLOR_GREEN = "moffunColorGreen";
	private const string PREFS_KEY_MOFFUN_COLOR_BLUE = "moffunColorBlue";

	private static int _moffunColorRed;
	/// <summary>
	/// The setter saves immediately, so every assignment is also a PlayerPrefs write.
	/// </summary>
	public static int moffunColorRed {
		get {
			return _moffunColorRed;
		}
		set {
			_moffunColorRed = value;
			CommonData.SaveOneData(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_RED, value);
		}
	}

	private static int _moffunColorGreen;
	public static int moffunColorGreen {
		get {
			return _moffunColorGreen;
		}
		set {
			_moffunColorGreen = value;
			CommonData.SaveOneData(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_GREEN, value);
		}
	}

	private static int _moffunColorBlue;
	public static int moffunColorBlue {
		get {
			return _moffunColorBlue;
		}
		set {
			_moffunColorBlue = value;
			CommonData.SaveOneData(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_BLUE, value);
		}
	}

	public const float MOFFUN_SCALE_MIN = 0.5f;
	public const float MOFFUN_SCALE_MAX = 6.0f;
	private const string PREFS_KEY_MOFFUN_SCALE = "moffunScale";

	private static float _moffunScale;
	public static float moffunScale {
		get {
			return _moffunScale;
		}
		set {
			_moffunScale = value;
			CommonData.SaveOneData(MoffunDataUtils.PREFS_KEY_MOFFUN_SCALE, value);
		}
	}

	private const string PREFS_KEY_MOFFUN_MP = "moffunMp";

	private static int _moffunMp;
	public static int moffunMp {
		get {
			return _moffunMp;
		}
		set {
			_moffunMp = value;
			CommonData.SaveOneData(MoffunDataUtils.PREFS_KEY_MOFFUN_MP, value);
		}
	}

	public const int NORMAL_MOFFUN_TYPE = 0;

	private const string PREFS_KEY_MOFFUN_TYPE = "moffunType";

	private static int _moffunType;
	public static int moffunType {
		get {
			return _moffunType;
		}
		set {
			_moffunType = value;
			CommonData.SaveOneData(MoffunDataUtils.PREFS_KEY_MOFFUN_TYPE, value);
		}
	}

	private const string PREFS_KEY_MOFFUN_EVOLUTION_END_TIME = "moffunEvolutionEndTime";
	
	/// <summary>
	/// Saved as a Unix-time string, because PlayerPrefs only stores int, float and string values.
	/// </summary>
	private static DateTime _evolutionEndTime;
	public static DateTime evolutionEndTime {
		get {
			return _evolutionEndTime;
		}
		set {
			_evolutionEndTime = value;
			CommonData.SaveOneData(MoffunDataUtils.PREFS_KEY_MOFFUN_EVOLUTION_END_TIME, Utils.GetUnixTime(value).ToString());
		}
	}

	/// <summary>
	/// Static, so loading happens once for all instances until ResetData clears the flag.
	/// </summary>
	private static bool isLoaded = false;

	void Start () {		
		LoadData();
	}

	/// <summary>
	/// Writes the backing fields directly so that loading does not save the values again. If a read
	/// throws, the exception is logged, isLoaded stays false and the next call tries again; fields
	/// already read keep their new values.
	/// </summary>
	public static void LoadData () {
		if (isLoaded) {
			return;
		}

		try {

			// color - red
			if (PlayerPrefs.HasKey(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_RED)) {
				_moffunColorRed = PlayerPrefs.GetInt(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_RED);
			} else {
				_moffunColorRed = 255;
			}
			
			// color - green
			if (PlayerPrefs.HasKey(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_GREEN)) {
				_moffunColorGreen = PlayerPrefs.GetInt(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_GREEN);
			} else {
				_moffunColorGreen = 255;
			}

			// color - blue
			if (PlayerPrefs.HasKey(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_BLUE)) {
				_moffunColorBlue = PlayerPrefs.GetInt(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_BLUE);
			} else {
				_moffunColorBlue = 255;
			}
			
			// scale
			if (PlayerPrefs.HasKey(MoffunDataUtils.PREFS_KEY_MOFFUN_SCALE)) {
				_moffunScale = PlayerPrefs.GetFloat(MoffunDataUtils.PREFS_KEY_MOFFUN_SCALE);
			} else {
				_moffunScale = MoffunDataUtils.MOFFUN_SCALE_MIN;
			}

			// mp
			if (PlayerPrefs.HasKey(MoffunDataUtils.PREFS_KEY_MOFFUN_MP)) {
				_moffunMp = PlayerPrefs.GetInt(MoffunDataUtils.PREFS_KEY_MOFFUN_MP);
			} else {
				_moffunMp = 50;
			}

			// type
			if (PlayerPrefs.HasKey(MoffunDataUtils.PREFS_KEY_MOFFUN_TYPE)) {
				_moffunType = PlayerPrefs.GetInt(MoffunDataUtils.PREFS_KEY_MOFFUN_TYPE);
			} else {
				_moffunType = MoffunDataUtils.NORMAL_MOFFUN_TYPE;
			}

			// evolution end time
			if (PlayerPrefs.HasKey(MoffunDataUtils.PREFS_KEY_MOFFUN_EVOLUTION_END_TIME)) {
				// There is no default here: without the key the field stays at default(DateTime),
				// which is DateTime.MinValue.
				_evolutionEndTime = Utils.GetTimeFromUnixTime(long.Parse(PlayerPrefs.GetString(MoffunDataUtils.PREFS_KEY_MOFFUN_EVOLUTION_END_TIME)));
			}
			
			isLoaded = true;

		} catch (Exception e) {
			Debug.LogException(e);
		}
	}

	public static void ResetData () {
		PlayerPrefs.DeleteKey(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_RED);
		PlayerPrefs.DeleteKey(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_GREEN);
		PlayerPrefs.DeleteKey(MoffunDataUtils.PREFS_KEY_MOFFUN_COLOR_BLUE);
		PlayerPrefs.DeleteKey(MoffunDataUtils.PREFS_KEY_MOFFUN_SCALE);
		PlayerPrefs.DeleteKey(MoffunDataUtils.PREFS_KEY_MOFFUN_MP);
		isLoaded = false;
		LoadData();
	}

	/// <summary>
	/// White raises all three channels. Red raises red and lowers the others, and green does the
	/// same for green. Blue debug and any feed not listed raise blue and lower the rest.
	/// </summary>
	public static void ChangeSavedColor (FeedType feedType) {

		int diffR, diffG, diffB;
		switch (feedType) {
		case FeedType.FeedTypeWhiteCarrot:
		case FeedType.FeedTypeWhiteCarrot_ForDebug:
			diffR = 1;
			diffG = 1;
			diffB = 1;
			break;

		case FeedType.FeedTypeRedCarrot:
		case FeedType.FeedTypeRedCarrot_ForDebug:
			diffR = 1;
			diffG = -1;
			diffB = -1;
			break;

		case FeedType.FeedTypeGreenCarrot:
		case FeedType.FeedTypeGreenCarrot_ForDebug:
			diffR = -1;
			diffG = 1;
			diffB = -1;
			break;

		case FeedType.FeedTypeBlueCarrot_ForDebug:
		default:
			diffR = -1;
			diffG = -1;
			diffB = 1;
			break;
		}

		// diff を増やす
		diffR *= 1 + (int)(UnityEngine.Random.value * 3);
		diffG *= 1 + (int)(UnityEngine.Random.value * 3);
		diffB *= 1 + (int)(UnityEngine.Random.value * 3);

		// 変化後の色
		int valueR = MoffunDataUtils.moffunColorRed + diffR;
		int valueG = MoffunDataUtils.moffunColorGreen + diffG;
		int valueB = MoffunDataUtils.moffunColorBlue + diffB;

		// Each channel is clamped to 0..255; for example, red 254 with a diff of +3 saves 255.
		if (valueR < 0) {
			valueR = 0;
		} else if (valueR > 255) {
			valueR = 255;
		}

		if (valueG < 0) {
			valueG = 0;
		} else if (valueG > 255) {
			valueG = 255;
		}

		if (valueB < 0) {
			valueB = 0;
		} else if (valueB > 255) {
			valueB = 255;
		}

		MoffunDataUtils.moffunColorRed = valueR;
		MoffunDataUtils.moffunColorGreen = valueG;
		MoffunDataUtils.moffunColorBlue = valueB;
	}

	/// <summary>
	/// Clamped to MOFFUN_SCALE_MIN..MOFFUN_SCALE_MAX; for example, 5.8 plus 0.5 saves 6.0.
	/// </summary>
	public static void ChangeSavedScale (float diff) {
		float value = MoffunDataUtils.moffunScale;
		value += diff;
		if (value < MoffunDataUtils.MOFFUN_SCALE_MIN) {
			value = MoffunDataUtils.MOFFUN_SCALE_MIN;
		} else if (value > MoffunDataUtils.MOFFUN_SCALE_MAX) {
			value = MoffunDataUtils.MOFFUN_SCALE_MAX;
		}
		MoffunDataUtils.moffunScale = value;
	}

	/// <summary>
	/// Clamped to 0..100; for example, 95 plus 10 saves 100.
	/// </summary>
	public static void ChangeSavedMp (int diff) {

		int value = MoffunDataUtils.moffunMp;
		value += diff;
		if (value < 0) {
			value = 0;
		} else if (value > 100) {
			value = 100;
		}
		MoffunDataUtils.moffunMp = value;

	}


	/// <summary>
	/// Has names for types 0 to 11; any other value falls back to the generic name.
	/// </summary>
	public static string GetMoffunTypeName (int moffunType) {
		switch (moffunType) {
		case MoffunDataUtils.NORMAL_MOFFUN_TYPE:
			return "ノーマルモッフン";
		case 1:
			return "ネグセモッフン";
		case 2:
			return "ヘアセットモッフン";
		case 3:
			return "テンパーモッフン";
		case 4:
			return "アイプチモッフン";
		case 5:
			return "ロンゲモッフン";
		case 6:
			return "ワルモッフン";
		case 7:
			return "オタッフン";
		case 8:
			return "パーカーモッフン";
		case 9:
			return "ヒッキーモッフン";
		case 10:
			return "マッスルモッフン";
		case 11:
			return "セノビモッフン";
		default:
			return "モッフン";
		}
	}

	/// <summary>
	/// Returns 1 on every call.
	/// </summary>
	public static int GetEvolutionMoffunType () {
		return 1;
	}







	/// <summary>
	/// Only type 1 returns true; every other type returns false.
	/// </summary>
	public static bool IsMoffunTypeNotChangeColor (int moffunType) {
		switch (moffunType) {
		case 1:
			return true;
		default:
			return false;
		}
	}
}
