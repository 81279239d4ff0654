/*
 * Each closed subclass type exposes through Instance the last of its objects whose Awake ran, null
 * before.
 */
using UnityEngine;

public class MonoSingletonBase<T> : MonoBehaviour where T : class
{
	private static T singleTonObject;

	public virtual void Awake()
	{
		singleTonObject = this as T;
	}

	public static T Instance
	{
		get
		{
			return singleTonObject;
		}
	}
}
