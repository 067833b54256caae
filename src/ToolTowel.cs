/*
 * Towel tool. Each hair within reach of the pointer is dried at 0.12 per second, loses its shampoo
 * and has its colors updated. Unless the hair is shaved, its points p[1] to p[3] are also dragged
 * along the pointer's movement, with points nearer the pointer pulled harder. A hair with nothing
 * in reach is released and updated only while goDownFramesLeft remains. A towel clip plays when
 * any hair was touched and the pointer speed exceeds 0.002.
 */
using UnityEngine;
using System.Collections;

public class ToolTowel : ToolImplementation {
	private ArrayList soundNames = new ArrayList();

	public ToolTowel () {
	}

	public override void Initialize () {
		soundNames.Add("towel_action_1");
		soundNames.Add("towel_action_2");
		soundNames.Add("towel_action_3");
	}
	
	public override void SetActive (bool active) {
	}
	
	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		bool anyActionMade = false;
		
		for (int i = 0; i < room.hairCount; i++) {
			if (Comb (mousePosition, previousMousePosition, dt, room.hairs[i])) {
				anyActionMade = true;
			}
		}

		//measure difference between current and previous mouse position, create action sound if the distance is big enough
		float distance = mouseDistance(mousePosition, previousMousePosition)/dt;
		if (anyActionMade && distance > 0.002f) { 
			SoundManager.SharedInstance.PlayUniqueSoundClipInGroup(soundNames, "Sounds/");
		}
		
		room.hairUpdates = 10;
	}

	private bool Comb (Vector3 mousePosition, Vector3 previousMousePosition, float dt, Hair hair) {
		mousePosition = hair.transform.InverseTransformPoint (mousePosition);
		previousMousePosition = hair.transform.InverseTransformPoint (previousMousePosition);

		int i;

		/*--direction of comb--*/
		Vector2 direction = new Vector2 (mousePosition.x - previousMousePosition.x, mousePosition.y - previousMousePosition.y);
		
		/*----anchor and end position----*/
		float minRange = 0.1f;
		if (hair.wasGrabbedLastFrame) {
			minRange = 0.4f;
		}

		// Starts at minRange, so only points strictly within reach can become minIndex.
		float closestDistance = minRange;
		int minIndex = -1;

		/*---------------finger distances if needed-----------------------------------*/
		float[] fingerDistances = new float[4];
		
		for (i = 0; i < 4; i++) {
			float dist = Vector2.Distance (hair.p [i], mousePosition);

			if (dist < minRange) {
				fingerDistances [i] = dist;
			} else {
				// A point out of reach gets minRange, which makes its pull factor (minRange -
				// distance) zero.
				fingerDistances [i] = minRange;
			}
			
			if (dist < closestDistance) {
				closestDistance = dist;
				minIndex = i;
			}
		}
		
		if (minIndex < 0) {
			hair.wasGrabbedLastFrame = false;
			
			if (hair.goDownFramesLeft > 0) {
				hair.UpdateHair ();
			}
				
			return false;
		}
		
		hair.wetFactor -= 0.12f * dt;
		hair.shampooFactor = -0.1f;
		hair.RemoveShampoo ();

		hair.UpdateColors ();
		
		if (hair.isShaved) {
		  return true;
		}
		
		// Grabbing the tip of a hair longer than 0.15 pulls the whole strand. With minRange 0.1,
		// the pull factors become 0.01 for p[1] and 0.02 for p[2], while p[3] keeps its real
		// distance.
		if (minIndex == 3 && hair.length > 0.15f) {
			
			for (i = 0; i < 3; i++) {
				fingerDistances [i] = minRange - i * 0.1f * minRange;
			}
		}
		
		hair.wasGrabbedLastFrame = true;
		
		for (i = 1; i < 4; i++) {
			// For example, with minRange 0.1, p[2] at distance 0.04 and a pointer movement of
			// 0.05, the point moves 0.05*3*0.06 = 0.009.
			hair.p [i] += direction * 3 * (minRange - fingerDistances [i]);
		}
		
		hair.limitLength ();
		hair.UpdatePositions ();
		
		if (hair.length > 0.2f) {
			// Truncating Random.value*5+5 gives 5 to 9 frames, or 10 when the value is exactly 1.
			hair.goDownFramesLeft = (int)(Random.value * 5 + 5);
		}
		return true;
	}
}
