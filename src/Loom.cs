using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs on the main thread, in its Update, what other threads queue.
/// </summary>
public class Loom : MonoBehaviour
{
	private static Loom current;

	private static List<Action> queue = new List<Action>();

	public static void Initialize()
	{
		if (current == null)
		{
			GameObject go = new GameObject("Loom");
			DontDestroyOnLoad(go);
			current = go.AddComponent<Loom>();
		}
	}

	public static void QueueOnMainThread(Action action)
	{
		lock (queue)
		{
			queue.Add(action);
		}
	}

	private void Update()
	{
		Action[] actions;
		lock (queue)
		{
			actions = queue.ToArray();
			queue.Clear();
		}
		foreach (Action action in actions)
		{
			action();
		}
	}
}
