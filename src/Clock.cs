/*
 * Turns two clock arms to the system time and tints outdoor objects with one of eight colours
 * chosen by hour of day, publishing the tint to shared state. Start applies the colour fully, and
 * each UpdateAngles call starts a one-second Tick that calls UpdateAngles again, keeping the clock
 * running.
 */
using UnityEngine;
using System.Collections;
using System;

public class Clock : MonoBehaviour {

    public GameObject hoursArm;
    public GameObject minutesArm;
    public GameObject outdoorWalls;
    public GameObject outsideObjects;
    public GameObject outsideSign;
    public Color[] colors = new Color[8];
    // Use this for initialization

    private int currentColor;
	void Start () {
        DateTime now = DateTime.Now;
        this.seconds = now.Minute * 60 + now.Hour * 3600 + now.Second;
        UpdateAngles();
        tickColor();
        UpdateColors(1f);

	}
    private float seconds;

    IEnumerator Tick()
    {
        yield return new WaitForSeconds(1f);
        UpdateAngles();
    }

    void UpdateAngles()
    {
        DateTime now = DateTime.Now;
        seconds = now.Minute * 60 + now.Hour * 3600 + now.Second;

        // At 15:30 seconds is 55800, so hoursZ is 15.5, reduced to 3.5, giving 105 degrees.
        // minutesZ is floor(930 mod 60) = 30, giving 180 degrees. The hour arm moves smoothly
        // while the minute arm steps each whole minute.
        float hoursZ = seconds/3600f;
        float minutesZ = Mathf.Floor((seconds/60f)%60f);

        if (hoursZ > 12f) hoursZ -= 12f;

        float angle1 = hoursZ / 12f * 360f;

        float angle2 = minutesZ / 60f * 360f;
        hoursArm.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle1));
        minutesArm.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle2));
        // Keeps the chain going; without it the arms would stop after one update.
        StartCoroutine(Tick());

        tickColor();
        // Each tick moves the tint only a small step toward the target (about 0.008 at 60 fps), so
        // colour changes fade in gradually.
        UpdateColors(0.5f * Time.deltaTime);
    }

    void tickColor()
    {
        // Maps hour 0 to 23 onto eight three-hour slots, so hour 15 gives slot 5.
        float hours = Mathf.Floor(seconds / 3600f);
        float factor = hours / 24f;
        currentColor = (int) (factor * 8f);
        if (currentColor < 0) currentColor = 0;
        else if (currentColor > 7) currentColor = 7;
    }

    void UpdateColors(float fadeFactor)
    {
        // All three objects take the walls' current tint as the start of the blend; .material
        // gives each renderer its own material instance.
        var tint = outdoorWalls.GetComponent<Renderer>().material.color;
        tint = Color.Lerp(tint, colors[currentColor], fadeFactor);

        outdoorWalls.GetComponent<Renderer>().material.color = tint;
        outsideSign.GetComponent<Renderer>().material.color = tint;
        outsideObjects.GetComponent<Renderer>().material.color = tint;

        SharedGameState.Instance.outdoorColor = tint;
    }
}
