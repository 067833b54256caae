/*
 * For each hair, finds the closest of its four control points within 0.15 of the pointer, measured
 * in the hair's local space. It attaches a bubble that follows the matching vertex of the hair's
 * line renderer, with at most four bubbles per hair. If a bubble already sits at that vertex, that
 * bubble bounces and no new one is added. When any hair gains a new bubble this frame, one clip
 * from the shampoo sound group plays once through the shared sound manager.
 */
using UnityEngine;
using System.Collections;

public class ToolShampoo : ToolImplementation
{
	private ArrayList soundNames = new ArrayList();

	public ToolShampoo ()
	{
	}
	
	public override void Initialize ()
	{
		// The sound group is filled here, not in the constructor, so Action only has clip names
		// after Initialize has run.
		soundNames.Add("shampoo_action1");
		soundNames.Add("shampoo_action2");
		soundNames.Add("shampoo_action3");
	}
	
	public override void SetActive (bool active)
	{
	}
	
	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt)
	{
		bool anyActions = false;
	
		for (int i = 0; i < room.hairCount; i++) {
			if (Shampoo (mousePosition, room.hairs [i])) {
				anyActions = true;
			}
		}
		
		if (anyActions) {
			SoundManager.SharedInstance.PlayUniqueSoundClipInGroup (soundNames, "Sounds/");
		}
		
	}
	
	private bool Shampoo (Vector3 mousePosition, Hair hair)
	{
		
		mousePosition = hair.transform.InverseTransformPoint (mousePosition);
		
		/*----anchor and end position----*/
		float minRange = 0.15f;
		int minIndex = -1;
		
		for (int j = 0; j < 4; j++) {
			float dist = Vector3.Distance (hair.p [j], mousePosition);
			if (dist < minRange) {
				minRange = dist;
				minIndex = j;
			}
		}
		
		if (minIndex < 0) {
			return false;
		}
		
		if (minIndex >= 0 && hair.shampooParticles.Count < 4) {
			// Maps a control point to a line renderer vertex by quarters using integer division.
			// For example, with 20 vertices, point 3 gives 3*20/4 = 15 and point 0 gives 0; the
			// clamp keeps the index within the vertices.
			int pointIndex = minIndex * hair.lengthOfLineRenderer / 4;
		
			if (pointIndex < 0) {
				pointIndex = 0;
			} else if (pointIndex > hair.lengthOfLineRenderer - 1) {
				pointIndex = hair.lengthOfLineRenderer - 1;
			}
			
			//do not add another thing in this position
			foreach (ShampooParticle s in hair.shampooParticles) {
				if (s.pointIndex == pointIndex) {
					s.Bounce ();
					return false;
				}
			}
			
			GameObject bHolder = new GameObject ();
			bHolder.name = "BubbleHolder";
			ShampooParticle sPart = bHolder.AddComponent<ShampooParticle> ();
			sPart.objectToFollow = hair;
			sPart.pointIndex = pointIndex;
			
			hair.shampooParticles.Add (sPart);
			
			GameObject particleHolder = GameObject.Find ("BubbleParticlesHolder");
			bHolder.transform.parent = particleHolder.transform;
			
			// Set only when a new bubble is created; a bounce on an existing bubble leaves it
			// unchanged.
			hair.shampooFactor = 60.0f;
			return true;
		}

		return false;
	}
}
