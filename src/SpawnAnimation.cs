using UnityEngine;

public class SpawnAnimation : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		//transition to end
		
		float transition = Mathf.Clamp01 (15f*Time.deltaTime);
		
		gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, Vector3.zero, transition);
		
		if(Vector3.Distance(gameObject.transform.localPosition, Vector3.zero) < 0.001f){
			Destroy(this);
		}
	}
}
