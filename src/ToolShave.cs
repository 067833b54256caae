/*
 * Razor tool. Each frame it zeroes the cut tool's cutoffs counter, then treats every hair that is
 * not yet shaved. A hair whose anchor point p[0] is within 0.07 of the pointer is shaved down to
 * its root; any other hair is handed to the cut tool's helper cut. Any successful hair keeps the
 * hair-hit sound going for another 20 frames, while the razor sound plays on every frame.
 * Deactivating the tool stops the hit sound and clears the countdown.
 */
using UnityEngine;

public class ToolShave : ToolImplementation {
	
	int soundFramesLeft;
	
	public ToolShave () {
	}
	
	public override void Initialize () {
		soundFramesLeft = 0;
	}
	
	public override void SetActive (bool active) {
		if (!active) {
			room.toolSounds.shaveMachineHitsHair.Stop();
			soundFramesLeft = 0;
		}
	}
	
	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		ToolCut cutImplementation = (ToolCut)room.toolImplementations[(int)ActiveTool.kCut];
		// Zeroed before the per-hair loop, because Shave may call the cut tool's Cut once for each
		// hair in the loop below.
		cutImplementation.cutoffs = 0;
		bool willShaveAnyHair = false;
		for (int i = 0; i < room.hairCount; i++) {
			if (Shave (mousePosition, previousMousePosition, room.hairs[i], dt)) {
				willShaveAnyHair = true;
			}
		}
		
		if (willShaveAnyHair) {
			// Refreshed on every frame with a hit, so the sound lasts 20 frames past the last hit.
			// Play is called only when the clip is not already playing, so the clip is not
			// restarted each frame.
			soundFramesLeft = 20;
		}
		
		if (soundFramesLeft > 0 && !room.toolSounds.shaveMachineHitsHair.isPlaying) {
			room.toolSounds.shaveMachineHitsHair.Play ();
		} else if (soundFramesLeft <= 0) {
			room.toolSounds.shaveMachineHitsHair.Stop();
		}
		
		if (soundFramesLeft > 0) {
			soundFramesLeft--;
		}
		
		room.toolSounds.PlayRazor();
	}

	private bool Shave (Vector3 mousePosition, Vector3 previousMousePosition, Hair hair, float dt) {
		if (hair.isShaved) {
			return false;
		}

		/*----anchor and end position-------*/
		Vector3 mousePos = hair.transform.InverseTransformPoint (mousePosition);
		float anchorRange = Vector3.Distance (hair.p [0], mousePos);
		
		/*---------clean cut-------------------*/
		if (anchorRange < 0.07f) {
			hair.PlayHairCutoffFromIndex (0);
			
			//reset to normal length
			hair.length = Hair.kShavedLength;
			
			hair.customLineRenderer.width = hair.baseWidth;
			hair.curlFactor = 0;
			hair.frizzFactor = 0;
			hair.isShaved = true;
			hair.shaveFactor = 0f;
			
			//set new p3 point and place the middle points in its direction
			hair.p [3] = new Vector3 (0.0f, 1.0f);
			// p[1] and p[2] are placed at 0.33 and 0.66 of length along this direction. For
			// example, with length 1 they sit at 0.33 and 0.66 times (p[3] - p[0]).
			Vector2 direction = hair.p [3] - hair.p [0];
			
			for (int i = 1; i < 3; i++) {
				hair.p [i] = direction * (i * 0.33f * hair.length);
			}
			
			hair.limitLength ();
			hair.updateCurlFactor ();
			
			hair.UpdatePositions ();
			hair.wetFactor = 0;
			hair.shampooFactor = -1;
			hair.RemoveShampoo ();
			hair.centerColor1 = hair.baseColor;
			hair.centerColor2 = hair.tipColor;
			
			hair.UpdateColors ();

			hair.playParticleSystemAtPosition (hair.customLineRenderer.transform.position);
			
			hair.tryRemoveAccessoriesAboveIndex (0);
			
			return true;
		} else {
			// Hairs outside the anchor range go to the cut tool with fullCut false, and its
			// boolean result becomes this hair's success.
			ToolCut cutImplementation = (ToolCut)room.toolImplementations [(int)ActiveTool.kCut];
			/* "full cut:false" specifies that its helper cut and not the actual cut function; 
			 * This is what actually makes it possible to cut the hair twice */
			return cutImplementation.Cut (mousePosition, previousMousePosition, hair, false);
		}
	} 
}
