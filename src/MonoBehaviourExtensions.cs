/*
 * Stops a running coroutine and clears the caller's reference, so a null handle or a repeated call
 * does nothing.
 */
using UnityEngine;


public static class MonoBehaviourExtensions
{
    public static void StopAndNullCoroutine(this MonoBehaviour monoBehaviour, ref Coroutine coroutine)
    {
        if (coroutine != null)
        {
            monoBehaviour.StopCoroutine(coroutine);
            coroutine = null;
        }
    }
}
