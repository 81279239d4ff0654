using System;
using UnityEngine;

/// <summary>
/// JsonUtility needs an object at the top level, so an array is written as {"items":[...]}.
/// </summary>
public static class JsonHelper
{
	public static string ToJson<T>(T[] array, bool prettyPrint = false)
	{
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.items = array;
		return JsonUtility.ToJson(wrapper, prettyPrint);
	}

	[Serializable]
	private class Wrapper<T>
	{
		public T[] items;
	}
}
