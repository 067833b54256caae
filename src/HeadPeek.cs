/*
 * Bobs an object up and then back down by Delta in an endless chain of iTween moves with random
 * durations and delays. Peek and Dunk name each other as oncomplete callbacks, which keeps the
 * cycle going. On disable, the object snaps back to the position captured in Awake and both named
 * tweens stop.
 */
using UnityEngine;


public class HeadPeek : MonoBehaviour
{
    private Vector3 initialPosition;

    public float Delta = 0.1f;

    void Awake()
    {
        initialPosition = gameObject.transform.localPosition;
    }

    void OnEnable()
    {
        StartAnimation();
    }

    void OnDisable()
    {
        // The moves are relative, so restoring the position keeps each enable from starting away
        // from the rest spot.
        gameObject.transform.localPosition = initialPosition;

        StopAnimation();
    }

    private void StartAnimation()
    {
        Peek();
    }

    private void StopAnimation()
    {
        iTween.StopByName("Peek");
        iTween.StopByName("Dunk");
    }

    private void Peek()
    {
        // Each leg takes 1 to 4 s and starts after a 0.5 to 5 s pause, with both values drawn
        // fresh for every move.
        float time = Random.Range(1f, 4f);
        float delay = Random.Range(0.5f, 5f);

        iTween.MoveBy(gameObject, iTween.Hash("y", Delta, "islocal", true, "time", time, "delay", delay, "name", "Peek", 
            "oncomplete", "Dunk", "oncompletetarget", gameObject, "easetype", "easeOutQuad"));
    }

    private void Dunk()
    {
		float time = Random.Range(1f, 4f);
        float delay = Random.Range(0.5f, 5f);

        iTween.MoveBy(gameObject, iTween.Hash("y", -Delta, "islocal", true, "time", time, "delay", delay, "name", "Dunk", 
            "oncomplete", "Peek", "oncompletetarget", gameObject, "easetype", "easeOutQuad"));
    }
}
