// Replacement of the UnityMainThreadDispatcher component: work queued from any thread runs in its
// Update on the main thread; an action directly, an IEnumerator as a coroutine on the dispatcher.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
	static UnityMainThreadDispatcher instance;
	static readonly Queue<Action> queue = new Queue<Action>();

	public static UnityMainThreadDispatcher Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<UnityMainThreadDispatcher>();
			if (instance == null)
			{
				GameObject go = new GameObject("UnityMainThreadDispatcher");
				instance = go.AddComponent<UnityMainThreadDispatcher>();
				DontDestroyOnLoad(go);
			}
		}
		return instance;
	}

	public void Enqueue(Action action)
	{
		lock (queue) queue.Enqueue(action);
	}

	public void Enqueue(IEnumerator action)
	{
		Enqueue(() => StartCoroutine(action));
	}

	void Awake()
	{
		if (instance == null) instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		while (true)
		{
			Action action;
			lock (queue)
			{
				if (queue.Count == 0) return;
				action = queue.Dequeue();
			}
			action();
		}
	}
}
