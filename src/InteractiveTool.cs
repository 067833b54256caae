/*
 * Switches a model between two named animations; the active one plays at once, the inactive one
 * cross-fades over 0.3 s.
 */
using UnityEngine;

public class InteractiveTool : MonoBehaviour {
	public GameObject mainModel;
	public string activeAnimationName;
	public string inactiveAnimationName;
	
	public void setActive(){
		mainModel.transform.GetComponent<Animation>().Play(activeAnimationName);
	}
	
	public void setInactive(){
		mainModel.transform.GetComponent<Animation>().CrossFade(inactiveAnimationName, 0.3f);
	}
}
