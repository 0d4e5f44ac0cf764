/*
 * JsonUtility cannot read a top-level array, so the text is wrapped as the "array" field of an
 * object and read back.
 */
using UnityEngine;
using System;


public class JsonHelper
{
    public static T[] GetJsonArray<T>(string json)
    {
		string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
}
