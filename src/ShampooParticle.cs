/*
 * A foam blob that sticks to one point of a Hair's line renderer and follows it every LateUpdate;
 * it can be tinted, bounced and killed. Kill runs once. After a random delay of up to half a
 * second it sometimes spawns a burst and plays the destroy clip. 0.35 seconds later it destroys
 * the plane and this object.
 */
using UnityEngine;
using System.Collections;

public class ShampooParticle : MonoBehaviour {

	private bool killed = false;
	private bool willBeKilled = false;
	
	private float zOffset;	
	
	public Hair objectToFollow;
	public int pointIndex = 1;

	public GameObject shampooParticleSystem;

	// Use this for initialization
	void Start () {
		shampooParticleSystem = (GameObject)Instantiate(Resources.Load("Hair/ShampooPlane", typeof(GameObject)));
		shampooParticleSystem.transform.parent = gameObject.transform;

		float scale = Random.value * 0.7f + 0.4f;
		transform.localScale = new Vector3 (scale, scale, 1);
		
		// The random part, up to 0.0001, gives each blob a slightly different depth.
		zOffset = 0.009f + Random.value * 0.0001f;
	
	}
	
	public void Paint(Color color) {
		MeshFilter mf = (MeshFilter)shampooParticleSystem.GetComponent("MeshFilter");
		
		// Each call moves the first four vertex colours 10% toward a tip colour that is 70% white,
		// so repeated painting converges on it. The mesh needs at least four colours.
		Color tipColor = Color.Lerp(color, Color.white, 0.7f); 
		Color[] colors = mf.mesh.colors;
		for(int i = 0; i < 4; i++) {
			colors[i] = Color.Lerp(colors[i], tipColor, 0.1f);
		}
		mf.mesh.colors = colors;
	}

	public void Bounce() {
		if(!shampooParticleSystem.GetComponent<Animation>().isPlaying) {
			shampooParticleSystem.GetComponent<Animation>().Play("shampoo_bounce");
		}
		
	}
	
	public void Kill() {
		if(willBeKilled) {
			return;
		}
		willBeKilled = true;
		
		StartCoroutine(ScaleDown());
	}
	
	IEnumerator ScaleDown() {
		yield return new WaitForSeconds(Random.value * 0.5f);
		
		// About one kill in ten spawns the particle burst, which is removed after 2 seconds.
		if(Random.value > 0.9f) {
			ParticleSystem p = (ParticleSystem)Instantiate(Resources.Load("Particles/ShampooParticle", typeof(ParticleSystem)));
			p.transform.position = shampooParticleSystem.transform.position;
			Destroy(p.gameObject, 2);
		}
		
		shampooParticleSystem.GetComponent<Animation>().Play("shampoo_destroy");
		
		StartCoroutine(RemoveMe());
	}
	
	IEnumerator RemoveMe() {
		yield return new WaitForSeconds(0.35f);
		// Set before destroying so that LateUpdate stops reading the destroyed plane.
		killed = true;
		
		Destroy(shampooParticleSystem);
		
		Destroy(this.gameObject);
	}
	
	void LateUpdate () {
		if(killed) {
			return;
		}
		
		Vector3 pos = objectToFollow.customLineRenderer.transform.TransformPoint(objectToFollow.customLineRenderer.m_Points[pointIndex].position);
		pos.z = 0.09f+zOffset;
		if(objectToFollow.isBackHair) {
			// Back hair sits 0.13 further back; for example, a z of 0.099 becomes -0.031.
			pos.z -= 0.13f;
		}
		
		shampooParticleSystem.transform.position = pos;
	}
}
