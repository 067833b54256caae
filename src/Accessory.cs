/*
 * Attaches a decorative object to a hair strand or to a fixed target, and animates its removal.
 * InstallInHair picks the nearest strand point in the hair's local space and stores an offset and
 * an angle difference. It then sets didSnap, so LateUpdate moves and rotates the object along that
 * point every frame through updateAccessory. InstallInTarget instead sets isInstalled, which makes
 * LateUpdate run updateHat; that only eases the depth toward zOffset. DestroyAccessory starts the
 * same fall on each child, then tweens this object downward; when the tween completes it calls
 * RemoveMe, which frees the materials and the object.
 */
using UnityEngine;

using System;

public class Accessory : MonoBehaviour
{	
	/// <summary>
	/// Strand being followed, or null when not attached to hair; updateAccessory and hairRotation
	/// read it every frame while didSnap is true.
	/// </summary>
	private Hair hairObjectToFollow;
	
	/// <summary>
	/// True while following a hair strand; LateUpdate runs updateAccessory only when this is set
	/// and isInstalled is not.
	/// </summary>
	private bool didSnap;
	public bool didLeaveTable;
	public bool isSpawnedAccessory;

	public Vector3 startPosition;
	
	/// <summary>
	/// Strand angle minus the object's z rotation at install time; updateAccessory subtracts it
	/// each frame so the object keeps its tilt relative to the strand.
	/// </summary>
	private float initialAngle;
	
	public float zOffset;
	
	private bool belongsToBackHair;
	
	public bool isHat;

	public bool isGlasses;
    
    public GameObject parentAccessory;
	public Vector3 initialScale;
    
    /// <summary>
    /// Offset from the chosen strand point to the object in the hair's local space, with z zeroed.
    /// </summary>
    private Vector3 positionOffset;
	
	public float maxAccessoryScale;
	public float minAccessoryScale;
	
	public Accessories parentGroup;
	
	/// <summary>
	/// When true, LateUpdate runs updateHat and returns, so this mode takes priority over didSnap.
	/// </summary>
	public bool isInstalled = false;
	
	/// <summary>
	/// hairRotation also reads pointIndex-1, so this must be at least 1; InstallInHair clamps it to
	/// at least 2.
	/// </summary>
	public int pointIndex = 5;
	public AccessoryGroup accessoryGroup;
    
    void Start()
    {
		startPosition = gameObject.transform.position;
	}
	
	public virtual void InstallInHair (Hair h) {
		gameObject.transform.parent = h.transform;
		if(!h.accessories.Contains(this)){
			h.accessories.Add(this);
		}
		
		
		// Only points closer than 1 unit can win; if none qualifies, index stays 1 and the clamp
		// below raises it to 2.
		float minDist = 1.0f;
		int index = 1;
		Vector2 posToFollow = h.transform.InverseTransformPoint(gameObject.transform.position);
		for (int i = 0; i < h.customLineRenderer.vertexCount; i++) {
			float dist = Vector2.Distance(h.customLineRenderer.m_Points[i].position, posToFollow);
			if (dist < minDist) {
				minDist = dist;
				index = i;
			}
		}
		// Example: the nearest point is 0 at distance 0.3, so index becomes 0 and is raised to 2,
		// which keeps pointIndex-1 valid.
		if (index < 2) {
			index = 2;
		}
		
        Vector3 toFollowPosition = h.transform.InverseTransformPoint(gameObject.transform.position);
        positionOffset = toFollowPosition -  h.customLineRenderer.m_Points[index].position;
		
        // Depth is dropped so that the z in updateAccessory comes only from zOffset and the
        // back-hair shift.
        positionOffset.z = 0.00f;
        
		pointIndex = index;
		
		hairObjectToFollow = h;
		
		float currentRotation = gameObject.transform.rotation.eulerAngles.z;
		// Must run after hairObjectToFollow and pointIndex are set, because hairRotation reads
		// both.
		initialAngle = hairRotation() - currentRotation;
		
		belongsToBackHair = h.isBackHair;
		
		didSnap = true;
		// Cleared so LateUpdate takes the hair-following branch instead of updateHat.
		isInstalled = false;
	}
	
    /// <summary>
    /// Parents the object to target and switches to the updateHat mode; glasses are then reparented
    /// to the object named "face", replacing target as parent.
    /// </summary>
    public void InstallInTarget(GameObject target)
    {
        gameObject.transform.parent = target.transform;
		isInstalled = true;
		didSnap = false;
		
		if(isGlasses){
			GameObject glassesParent = GameObject.Find("face");
			gameObject.transform.parent = glassesParent.transform;
		}
    }
    
    public void StopFollowingHair(bool removeFromArray)
    {
		// A null hairObjectToFollow is tolerated; the flags and the reference are cleared either
		// way.
		if(removeFromArray && hairObjectToFollow!=null && hairObjectToFollow.accessories.Contains(this)){
            hairObjectToFollow.accessories.Remove(this);
		}
		didSnap = false;
		isInstalled = false;
		hairObjectToFollow = null;
    }
    
	public void DestroyAccessory()
	{
		// Unity's overloaded equality makes this true for a destroyed component.
		if(this==null){
			Debug.LogWarning("was NULL!");
			return;
		}
		
		//tell our parent groups to remove us
		if(parentGroup.spawnedAccessories.Contains(gameObject)){
			parentGroup.spawnedAccessories.Remove(gameObject);
		}
		// Each child is expected to carry an Accessory and starts its own fall animation.
		for(int i=0;i<transform.childCount;i++){
			Transform t = transform.GetChild(i); 
			
			t.GetComponent<Accessory>().DestroyAccessory();
		}
		
		// Two-point path: the start is raised by up to 0.01 and both x values are shifted by one
		// value in -0.05..0.05; the end is 2.8 units below the current position.
		Vector3[] path = new Vector3[2];
		path[0] = path[1] = gameObject.transform.position;
		
		float offsetY = UnityEngine.Random.value * 0.01f;
		float offsetX = UnityEngine.Random.value * 0.1f - 0.05f;
		
		path[0].y += offsetY;
		path[0].x = path[1].x = path[0].x + offsetX;
		path[1].y -= 2.8f;

		// Only the start point's z is capped at 0.45; the end keeps the original z.
		if(path[0].z > 0.45f){
			path[0].z = 0.45f;
		}
		
		// When the 0.8 s move completes, iTween calls RemoveMe on this same object.
		iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", 0.8f, "name", "MoveHair", "oncomplete", "RemoveMe", "oncompletetarget", 
			                                      gameObject, "easetype", "easeOutQuad"));
		
		// Random z rotation amount between -0.5 and 0.5, applied over 1 s.
		iTween.RotateBy(gameObject, iTween.Hash("amount", new Vector3(0f,0.0f,UnityEngine.Random.value-0.5f), "time", 1f, "easetype", "easeInQuad"));
		
		didSnap = false;
	}
	
	/// <summary>
	/// Destroys the instanced and shared materials, then the holder, mesh filter and renderer, and
	/// finally destroys the object immediately.
	/// </summary>
	void RemoveMe()
	{
		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		for(int k=0; k<mr.materials.Length; k++){
			Destroy (mr.materials[k]);
		}
		
		for(int k=0; k<mr.sharedMaterials.Length; k++){
			Destroy (mr.sharedMaterials[k]);
		}
		
		Destroy (mr.material);
		Destroy (mr.sharedMaterial);
		
		Destroy (gameObject.GetComponent<AccessoryHolder>());
		Destroy (gameObject.GetComponent<MeshFilter>());
		Destroy (gameObject.GetComponent<MeshRenderer>());
		
		DestroyImmediate(gameObject);
	}
	
    void LateUpdate()
    {
		if(isInstalled){
			updateHat ();
            return;
        }
        
        //no need to do anything if not spawned
        if (!didSnap) {
            return;
        }
        
        updateAccessory ();
    }
	
    void updateAccessory()
    {
		// Adds the stored offset to the strand point in local space, converts it to world space,
		// then replaces z with zOffset; back hair is placed 0.12 lower in z.
		Vector3 newPos = hairObjectToFollow.customLineRenderer.transform.TransformPoint(hairObjectToFollow.customLineRenderer.m_Points[pointIndex].position + positionOffset);
		newPos.z = zOffset;
        
        if(belongsToBackHair){
			newPos.z -= 0.12f;
        }
        gameObject.transform.position = newPos;
        // Strand angle minus initialAngle restores the tilt captured at install.
        gameObject.transform.rotation = Quaternion.Euler (0, 0, hairRotation() - initialAngle);
    }
	
	void updateHat()
	{
		Vector3 start = gameObject.transform.position;
		Vector3 newPos = gameObject.transform.position;
        newPos.z = zOffset;
		
		// Vector3.Lerp clamps t to 1, so at 60 fps about a sixth of the remaining gap is closed
		// each frame; x and y are unchanged.
		newPos = Vector3.Lerp(start, newPos, 10 * Time.deltaTime);
		
		gameObject.transform.position = newPos;
	}
    
    float hairRotation()
    {
        Vector3 pos = hairObjectToFollow.customLineRenderer.transform.TransformPoint(hairObjectToFollow.customLineRenderer.m_Points[pointIndex-1].position);
        Vector3 pos2 = hairObjectToFollow.customLineRenderer.transform.TransformPoint(hairObjectToFollow.customLineRenderer.m_Points[pointIndex].position);
		// Degrees of the vector from point pointIndex to the point before it, using 3.1415 for pi.
		return Mathf.Atan2(pos.y - pos2.y, pos.x - pos2.x) * 180 / 3.1415f;
    }
}
