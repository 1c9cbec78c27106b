/*
 * Holds the table of draw items and picks one by a weighted draw whose weights depend on the
 * creature's scale. The chosen index is persisted in PlayerPrefs through the property setter, and
 * -1 means nothing has been drawn yet.
 */
using UnityEngine;

public struct ResultItem {
	public string name;
	public string texturePath; // Resources内のTexture2Dの場所
	public ResultItemRate rate;

	public ResultItem(string _name, string _texturePath, ResultItemRate _rate) {
		name = _name;
		texturePath = _texturePath;
		rate = _rate;
	}
}

public class ResultItemUtils : MonoBehaviour {
	private const string PREFS_KEY_RESULT_ITEM = "resultItem";
	/// <summary>
	/// Entry 0 has rate None, so the weighted draw never selects it; it is only the result for tiny
	/// creatures or the fallback. Of the rest, 3 are Low, 7 are Middle and 10 are High.
	/// </summary>
	private static ResultItem[] resultItemArray = new ResultItem[]{
		new ResultItem("毛玉", "item_21", ResultItemRate.None),
		new ResultItem("つけまつげ", "item_01", ResultItemRate.Low),
		new ResultItem("鍋敷き", "item_02", ResultItemRate.High),
		new ResultItem("靴下", "item_03", ResultItemRate.High),
		new ResultItem("シュシュ", "item_04", ResultItemRate.High),
		new ResultItem("パンツ", "item_05", ResultItemRate.Middle),
		new ResultItem("スマホケース", "item_06", ResultItemRate.Low),
		new ResultItem("ストラップ", "item_07", ResultItemRate.Middle),
		new ResultItem("筆", "item_08", ResultItemRate.High),
		new ResultItem("ほうき", "item_09", ResultItemRate.High),
		new ResultItem("カツラ", "item_10", ResultItemRate.Middle),
		new ResultItem("財布", "item_11", ResultItemRate.Low),
		new ResultItem("スリッパ", "item_12", ResultItemRate.High),
		new ResultItem("耳あて", "item_13", ResultItemRate.High),
		new ResultItem("帽子", "item_14", ResultItemRate.High),
		new ResultItem("手袋", "item_15", ResultItemRate.High),
		new ResultItem("トートバッグ", "item_16", ResultItemRate.Middle),
		new ResultItem("座布団（クッション）", "item_17", ResultItemRate.Middle),
		new ResultItem("マフラー", "item_18", ResultItemRate.Middle),
		new ResultItem("毛布", "item_19", ResultItemRate.High),
		new ResultItem("セーター", "item_20", ResultItemRate.Middle)
	};

	// 端末に保存したくじ引き結果
	private static int _resultItemIndex;
	// 今のもふんの大きさでのくじ引き結果
	public static int resultItemIndex {
		get {
			return _resultItemIndex;
		}
		// Every assignment is also written to storage, so a drawn result survives restarts.
		set {
			_resultItemIndex = value;
			CommonData.SaveOneData(PREFS_KEY_RESULT_ITEM, value);
		}
	}

	/// <summary>
	/// Reads the stored index once, using -1 when the key is absent. If reading throws, the
	/// exception is logged and the index keeps its default of 0.
	/// </summary>
	static ResultItemUtils() {
		try {
			if(PlayerPrefs.HasKey(PREFS_KEY_RESULT_ITEM)) {
				_resultItemIndex = PlayerPrefs.GetInt(PREFS_KEY_RESULT_ITEM);
			} else {
				_resultItemIndex = -1;
			}
		} catch(System.Exception e) {
			Debug.LogException(e);
		}
	}

	public static void ResetResultItem() {
		resultItemIndex = -1;
	}

	// くじ引き結果を決める
	public static void SetResultItem() {
		// A result stays fixed until ResetResultItem sets it back to -1.
		if(resultItemIndex >= 0) {
			return; // 取得済みの場合は何もしない
		}
		float moffunScale = MoffunDataUtils.moffunScale; // もふんの大きさによって出やすいアイテムが変わるため

		// もふんが小さすぎたら毛玉が出る
		if(moffunScale < 0.6) {
			resultItemIndex = 0;
			return;
		}

		// 出やすさを表す係数
		float lowFactor = 0f;
		float middleFactor = 0f;
		float highFactor = 0f;

		// Scale bands set the per-item weights. At scale 1.2 the total is 3 × 0.7 + 7 × 1.4 =
		// 11.9, so each Low item has about 5.9% and each Middle item about 11.8%.
		if(moffunScale < 1.0) {
			lowFactor = 1f;
			middleFactor = 0f;
			highFactor = 0f;
		} else if(moffunScale < 1.75) {
			lowFactor = 0.7f;
			middleFactor = 1.4f;
			highFactor = 0f;
		} else if(moffunScale < 3.5) {
			lowFactor = 0f;
			middleFactor = 0.7f;
			highFactor = 1.4f;
		} else {
			lowFactor = 0f;
			middleFactor = 0f;
			highFactor = 1f;
		}

		// 出る可能性があるアイテムの合計係数
		float totalFactor = 0f;
		foreach(ResultItem item in resultItemArray) {
			switch(item.rate) {
			case ResultItemRate.Low:
				totalFactor += lowFactor;
				break;
			case ResultItemRate.Middle:
				totalFactor += middleFactor;
				break;
			case ResultItemRate.High:
				totalFactor += highFactor;
				break;
			}
		}

		// 各アイテムの出現範囲を決定する
		float currentFactorSum = 0f;
		// Walks the cumulative weights and takes the first item whose running sum exceeds rnd.
		// Unity's Random.value can return 1, which gives rnd equal to the total; then nothing
		// exceeds it and the fallback below applies.
		float rnd = Random.value * totalFactor;
		for(int i = 0; i < resultItemArray.Length; ++i) {
			switch(resultItemArray[i].rate) {
			case ResultItemRate.Low:
				currentFactorSum += lowFactor;
				break;
			case ResultItemRate.Middle:
				currentFactorSum += middleFactor;
				break;
			case ResultItemRate.High:
				currentFactorSum += highFactor;
				break;
			}
			if(currentFactorSum > rnd) {
				resultItemIndex = i;
				return;
			}
		}
		// 上のループで決まらなかったら毛玉
		resultItemIndex = 0;
	}

	// くじ引き結果のアイテム名を返す
	public static string GetResultItemName() {
		return resultItemArray[resultItemIndex].name;
	}

	// くじ引き結果のアイテムのテクスチャを返す
	public static Texture2D GetResultItemTexture2D() {
		// The stored path is relative to the Textures/result folder under Resources.
		return Resources.Load<Texture2D>("Textures/result/" + resultItemArray[resultItemIndex].texturePath);
	}

	public static string GetResultItemCode() {
		return "ABC123";
	}
}
