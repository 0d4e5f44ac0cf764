using System;
using System.Collections;
using UnityEngine;

public static class Utils
{
	/// <summary>
	/// Runs the action on the next frame, as a coroutine of the given behaviour.
	/// </summary>
	public static Coroutine WaitAFrameAndDo(MonoBehaviour behaviour, Action action)
	{
		return behaviour.StartCoroutine(WaitAFrame(action));
	}

	/// <summary>
	/// Runs the action after the given seconds, as a coroutine of the given behaviour.
	/// </summary>
	public static Coroutine WaitAndDo(MonoBehaviour behaviour, float seconds, Action action)
	{
		return behaviour.StartCoroutine(Wait(seconds, action));
	}

	static IEnumerator WaitAFrame(Action action)
	{
		yield return null;
		action();
	}

	static IEnumerator Wait(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
