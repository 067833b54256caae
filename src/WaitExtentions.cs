/*
 * Runs an action once after a delay, as a coroutine on the given behaviour. The delay uses scaled
 * time, and the action never runs if the object is deactivated or destroyed first.
 */
using UnityEngine;
using System.Collections;

public static class WaitExtentions
{
	public static void WaitForSecondsAndRun<T>(this T behaviour, float duration, System.Action action) where T: MonoBehaviour
	{
		behaviour.StartCoroutine(WaitAndRunCoroutine(duration, action));
	}

	private static IEnumerator WaitAndRunCoroutine(float duration, System.Action action)
    {
		yield return new WaitForSeconds(duration);
		action.Invoke();
	}
}
