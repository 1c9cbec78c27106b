/*
 * Holds the player's saved state in static fields backed by PlayerPrefs: a name, an amount of
 * money and a dictionary of per-friend counts. The name and money setters write to PlayerPrefs as
 * soon as they are assigned. Friend entries are stored as small JSON strings, each under the key
 * prefix plus the friend index. On Start, LoadData reads everything once per process, guarded by a
 * static flag. Loading assigns through the setters, so each loaded value is written straight back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonData : MonoBehaviour
{
    // - メンバ定義
    private const string PREFS_KEY_MOFFUN_NAME = "moffunName";
    private const string PREFS_KEY_MONEY = "money";
    private const string PREFS_KEY_FRIEND_GETTING_INFO_PREFIX = "friendGettingInfo_";

    /// <summary>
    /// Static, so later instances of this component skip loading; it stays false if loading throws,
    /// so a later Start tries again.
    /// </summary>
    private static bool isLoaded = false;

    private static string _moffunName;
    public static string moffunName
    {
        get
        {
            return _moffunName;
        }
        set
        {
            _moffunName = value;
            // A null name goes to the string overload, which deletes the key instead of storing
            // text.
            SaveOneData(PREFS_KEY_MOFFUN_NAME, value);
        }
    }
    
    private static int _money;
    public static int money
    {
        get
        {
            return _money;
        }
        set
        {
            _money = value;
            SaveOneData(PREFS_KEY_MONEY, value);
        }
    }
    
    public static Dictionary<int, FriendGettingInfo> friendGettingInfoDictionary = new Dictionary<int, FriendGettingInfo>();

    // - メンバメソッド実装

    // - 静的メソッド実装

    public static void SaveOneData(String key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    
    public static void SaveOneData(String key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    
    public static void SaveOneData(String key, String value)
    {
        // Deleting the key makes HasKey false on the next load, so LoadData restores the name as
        // null rather than as an empty string.
        if (value == null)
        {
            PlayerPrefs.DeleteKey(key);
            return;
        }
        PlayerPrefs.SetString(key, value);
    }

    // - Unityのコールバック
    void Start()
    {
        LoadData();
    }

    // - デバッグ用処理

    public static void DeleteAllData(MonoBehaviour mono)
    {
    }

    // - 各処理

    private void LoadData()
    {
        if (isLoaded)
        {
            return;
        }

        try
        {
            // フレンドのもふんぐさんのうんの数を取得
            LoadFriendGettingInfo();

            // もふん名前の取得
            if (PlayerPrefs.HasKey(PREFS_KEY_MOFFUN_NAME))
            {
                moffunName = PlayerPrefs.GetString(PREFS_KEY_MOFFUN_NAME);
            }
            else
            {
                moffunName = null;
            }

            // お金の取得
            if (PlayerPrefs.HasKey(PREFS_KEY_MONEY))
            {
                money = PlayerPrefs.GetInt(PREFS_KEY_MONEY);
            }
            else
            {
                // 最初所持金200で配布
                money = 200;
            }

            // Set only after the friend data, the name and the money have all loaded without an
            // exception.
            isLoaded = true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static void LoadFriendGettingInfo()
    {
        for (int i = 0; i < FriendDataUtils.FRIEND_NUM; i++)
        {
            // The key is the prefix plus the loop index, e.g. "friendGettingInfo_3" for i = 3; a
            // missing key returns the empty default and is skipped.
            String jsonStr = PlayerPrefs.GetString(PREFS_KEY_FRIEND_GETTING_INFO_PREFIX + i, String.Empty);
            if (jsonStr.Length > 0)
            {
                JSONObject jsonObject = new JSONObject(jsonStr, -2, false, false);
                FriendGettingInfo friendGettingInfo = new FriendGettingInfo();
                friendGettingInfo.friendIndex = (int)jsonObject.GetField("friendIndex").i;
                friendGettingInfo.gettingCount = (int)jsonObject.GetField("gettingCount").i;

                // Keyed by the loop index, which matches friendIndex because SaveFriendGettingInfo
                // builds the storage key from friendIndex.
                friendGettingInfoDictionary.Add(i, friendGettingInfo);
            }
        }
    }

    public static void SaveFriendGettingInfo(FriendGettingInfo friendGettingInfo)
    {
        JSONObject friendGettingInfoObject = new JSONObject();
        friendGettingInfoObject.AddField("friendIndex", friendGettingInfo.friendIndex);
        friendGettingInfoObject.AddField("gettingCount", friendGettingInfo.gettingCount);
        SaveOneData(PREFS_KEY_FRIEND_GETTING_INFO_PREFIX + friendGettingInfo.friendIndex, friendGettingInfoObject.ToString());

        // The indexer adds the entry or replaces an existing one, so saving the same friend twice
        // keeps only the latest entry.
        friendGettingInfoDictionary[friendGettingInfo.friendIndex] = friendGettingInfo;
    }
}
