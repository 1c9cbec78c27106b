/*
 * Wraps a list or a dictionary in serializable fields so Unity's serializer can write it. The
 * dictionary wrapper copies its keys and values into two parallel lists before serializing. After
 * deserializing, it rebuilds the dictionary from those lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

/**
*  直接配列にするとUnityのJsonUtilityが正しく変換してくれないので、
*  一度ラッパーでくるんでからJSon化する。
*/
[Serializable]
public class Serialization<T>
{
    [SerializeField] List<T> target;

    public Serialization(List<T> target)
    {
        this.target = target;
    }

    public List<T> ToList()
    {
        return target;
    }
}

/**
*  企画的にはUnityのHashTableを使いたかったが、シリアライズのサポートがされていない!
*  しょうがないのでこのクラスを使う。
*/
[Serializable]
public class Serialization<TKey, TValue> : ISerializationCallbackReceiver
{
    [SerializeField] List<TKey> keys;
    [SerializeField] List<TValue> values;

    private Dictionary<TKey, TValue> target;
    
    public Serialization(Dictionary<TKey, TValue> target)
    {
        this.target = target;
    }

    public Dictionary<TKey, TValue> ToDictionary()
    {
        return target;
    }

    public void OnBeforeSerialize()
    {
        // Keys and Values of the same dictionary enumerate in matching order, so index i in both
        // lists forms one pair.
        keys = new List<TKey>(target.Keys);
        values = new List<TValue>(target.Values);
    }

    public void OnAfterDeserialize()
    {
        // Lists of unequal length lose their extra items; 3 keys and 2 values give a dictionary of
        // 2 entries.
        var count = System.Math.Min(keys.Count, values.Count);
        target = new Dictionary<TKey, TValue>(count);
        for (var i = 0; i < count; ++i)
        {
            target.Add(keys[i], values[i]);
        }
    }
}
