/*
 * Builds a character's hair from tagged child objects, merges every strand into one skinned mesh,
 * and sends finger input to the active tool. It also places dropped accessories on the nearest
 * hair or on face, hat or neck colliders. Start wires up shared-state events and the tool table,
 * and SetupHair must then run before Update or HandleInput, because it fills hairs, mr and the
 * vertex, colour and UV arrays they read. Those three arrays are shared by reference with each
 * strand's CustomLineRenderer, and each strand writes only its own slice. After edits, this class
 * copies the arrays back to the mesh.
 */
using System; 
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterHolder : MonoBehaviour, IFreemiumStateListener
{
    /// <summary>
    /// When set, Start and Update return at once, so no events are subscribed, no tools are built
    /// and no per-frame work runs.
    /// </summary>
    public bool ignoreAll;
	public GameObject character;
    public GameObject headCollider;
    public ToolSounds toolSounds;
    public CharacterAnimation characterAnimation;
	public Hair[] hairs;
	/// <summary>
	/// Cleared by touchUp.
	/// </summary>
	public bool canTouchBeard = false;
	public int hairCount;
    public Material mat;
	public ToolImplementation[] toolImplementations;
	
	/// <summary>
	/// Number of frames still owed a full hair update; Update spends one per frame, but only while
	/// the left button is up.
	/// </summary>
	public int hairUpdates = 0;
	/// <summary>
	/// Filled by AddHairsWithTag and copied into hairs by SetupHair, which then sets it to null, so
	/// no more hairs can be added afterwards.
	/// </summary>
	List<Hair> hairShafts = new List<Hair>();
	ArrayList interactiveTools = new ArrayList();
	public HashSet<int> activeToolIndexes;
	/// <summary>
	/// Null means no previous input sample yet. HandleInput's first call only records a position,
	/// and Update resets it on every frame the left button is up.
	/// </summary>
	Point lastMousePosition = null;
	private int beardCount;
    private float characterPosX = 0f;
	private SkinnedMeshRenderer mr;
	/// <summary>
	/// CPU-side copies of the merged mesh data, handed by reference to every strand renderer;
	/// changes reach the GPU only when assigned back to mr.sharedMesh.
	/// </summary>
	Color32[] colors;
	Vector3[] vertices;
	Vector2[] uv;
	
	float dt;
	
	
	
	
	
	/* INITIALISATION ///////////////////////////////////////////////////*/////////////////////////

	// Use this for initialization
	void Start()
	{
		if (ignoreAll) return;
		
        // OnDisable removes both handlers; removing a freshly made delegate works because
        // delegates compare equal by target and method.
        SharedGameState.Instance.ChangedActiveTool += new SharedGameState.ChangedToolEventHandler(OnChangedActiveTool);
        SharedGameState.Instance.FreemiumStateChange += new SharedGameState.ChangeFreemiumStateEventHandler(OnFreemiumStateChange);
		
		InitilizeToolImplementations();
		
		GameObject[] arrayInteractiveTools = GameObject.FindGameObjectsWithTag("InteractiveTools");
        interactiveTools.AddRange(arrayInteractiveTools);
		
        headCollider = GameObject.Find("HeadCollider");
        // The component is added here and fetched back at the end of Start.
        character.AddComponent<CharacterAnimation>();
        GameObject soundManager = GameObject.Find("Sounds");
        toolSounds = (ToolSounds) soundManager.GetComponent("ToolSounds");
        characterAnimation = character.GetComponent("CharacterAnimation") as CharacterAnimation;
	}
	void OnDisable()
	{
        SharedGameState.Instance.ChangedActiveTool -= new SharedGameState.ChangedToolEventHandler(OnChangedActiveTool);
        SharedGameState.Instance.FreemiumStateChange -= new SharedGameState.ChangeFreemiumStateEventHandler(OnFreemiumStateChange);
	}
    void OnDestroy()
    {
        vertices = null;
        uv = null;
        colors = null;
		Destroy(mr);
    }

    /// <summary>
    /// Slot 0 stays null and the loop starts at 1, so every slot from 1 to 14 must be filled above.
    /// Callers skip tool value 0 for the same reason.
    /// </summary>
    void InitilizeToolImplementations()
    {
        toolImplementations = new ToolImplementation[15];
        toolImplementations[(int)ActiveTool.kComb] = new ToolComb();
        toolImplementations[(int)ActiveTool.kCut] = new ToolCut();
        toolImplementations[(int)ActiveTool.kCurl] = new ToolCurl();
        toolImplementations[(int)ActiveTool.kStraighten] = new ToolStraighten();
        toolImplementations[(int)ActiveTool.kFrizz] = new ToolFrizz();
        toolImplementations[(int)ActiveTool.kBlowDry] = new ToolBlowdry();
        toolImplementations[(int)ActiveTool.kShampoo] = new ToolShampoo();
        toolImplementations[(int)ActiveTool.kGrow] = new ToolGrow();
		toolImplementations[(int)ActiveTool.kShave] = new ToolShave();
		toolImplementations[(int)ActiveTool.kCamera] = new ToolCamera();
		toolImplementations[(int)ActiveTool.kTowel] = new ToolTowel();
		toolImplementations[(int)ActiveTool.kColor] = new ToolPaint();
		toolImplementations[(int)ActiveTool.kShower] = new ToolShower();
		toolImplementations[(int)ActiveTool.kRazor] = new ToolRazor();
        for (int i = 1; i < 15; i ++)
        {
            ToolImplementation tool = toolImplementations[i];
            tool.Initialize();           
			// Gives each tool a back reference to this holder.
			tool.room = this;
            
        }
    }

    /// <summary>
    /// For every child of character carrying transformTag, this reads the HairInfo colours, forces
    /// them opaque, and adds a Hair strand. The strand's width is the object's x scale times 1.3,
    /// so a scale of 0.02 gives 0.026.
    /// </summary>
    void AddHairsWithTag(String transformTag, float maxLength, bool isBeard, bool isMustache)
    {
        ArrayList hairObjects = new ArrayList();

        GameObjectUtils.findChildrenWithTag(transformTag, character, hairObjects);
        
        foreach (GameObject hair in hairObjects)
        {

            HairInfo hairInfo = hair.GetComponent<HairInfo>();

            Color32 rc = hairInfo.rootColor;
            Color32 bc = hairInfo.baseColor;
            Color32 c1 = hairInfo.centerColor1;
            Color32 c2 = hairInfo.centerColor2;
            Color32 tc = hairInfo.tipColor;


            byte a = 255;

            rc.a = a;
            c2.a = a;
            c1.a = a;
            tc.a = a;
            bc.a = a;


            Vector3 localScale = hair.transform.localScale;
            float width = localScale.x;

            Hair currentHair = hair.AddComponent<Hair>();
            

            // The colours go in as base, tip, centre 1, centre 2, root.
            currentHair.InstallInTarget(hair, maxLength, width * 1.3f, bc, tc, c1, c2, rc, hairInfo.hairVariance, isBeard, isMustache);
            currentHair.isBackHair = hairInfo.isBackHair;          
            
            hairShafts.Add(currentHair);
            // The scale is reset only after width was taken from it, so the transform no longer
            // scales the strand geometry.
            hair.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);   
        
        }
    }


	/// <summary>
	/// Collects head hair (max length 1.3), beard (1.0) and mustache (0.5, flagged both beard and
	/// mustache). It then merges the strand meshes and points each renderer at the merged mesh's
	/// arrays.
	/// </summary>
	public void SetupHair()
	{
		
		AddHairsWithTag("Hair1", 1.3f, false, false);
		AddHairsWithTag("Beard1", 1.0f, true, false);
		AddHairsWithTag("Mustache", 0.5f, true, true);

		// Merge meshes 
		var meshMerger = gameObject.AddComponent<MeshMerger>();
		int index = 0;
		
		// One filter per strand, in hairShafts order; the offset loop below walks the same list in
		// the same order.
		meshMerger.meshFilters = new MeshFilter[hairShafts.Count];
		foreach (Hair hair in hairShafts)
		{
			meshMerger.meshFilters[index] = hair.customLineRenderer.GetComponent<MeshFilter>();
			
			hair.enabled = false;
			index ++;
		}
		meshMerger.create();


		// Set up Custom Line Renderers
		mr = gameObject.GetComponent<SkinnedMeshRenderer>();

        index = 0;
		int hairIndex = 0;
		
		hairCount = hairShafts.Count;
		hairs = new Hair[hairCount];

		// Unity's Mesh array getters return copies, so these edits only show once the arrays are
		// assigned back.
		vertices = mr.sharedMesh.vertices;
		uv = mr.sharedMesh.uv;
		colors = mr.sharedMesh.colors32;
		
		
		foreach (Hair hair in hairShafts)
		{
			hair.customLineRenderer.m_Mesh = mr.sharedMesh;
			hair.customLineRenderer.indexOffset = index;
			hair.customLineRenderer.vertices = vertices;
			hair.customLineRenderer.colors = colors;
			hair.customLineRenderer.uv = uv;
			
			// Each strand takes two vertices per point. With 10 points per hair, strand 0 starts
			// at 0, strand 1 at 20 and strand 2 at 40.
			index += SharedGameState.Instance.numberOfPointsPerHair * 2;
			
			hairs[hairIndex ++] = hair;

			MeshFilter mf = hair.gameObject.GetComponent<MeshFilter>();
			MeshRenderer mrr = hair.gameObject.GetComponent<MeshRenderer>();
			// The strand's own renderer and filter are removed because it is now drawn through the
			// merged mesh.
			Destroy(mrr);
			Destroy(mf);
			
		}

        DeactivateChildrenOfName(character, "HeadHairGroup");


		// First pass: place points, write curl frame 0 into the UVs, then run the strand's initial
		// calculations.
		for (int currentHair = 0; currentHair < hairCount; currentHair ++)
		{
            hairs[currentHair].UpdatePositions();
			hairs[currentHair].customLineRenderer.setCurlFrame (0);
			hairs[currentHair].InitialCalculations();
		}
		
		
		hairShafts = null;
		
		// Pushes all three arrays once so the merged mesh shows the initial layout.
		mr.sharedMesh.vertices = vertices;
		mr.sharedMesh.uv = uv;
		mr.sharedMesh.colors32 = colors;
		Destroy (meshMerger);
	}


	/// <summary>
	/// Re-pushes the shared arrays to the mesh after outside code has changed them.
	/// </summary>
	public void ReloadData()
	{
		mr.sharedMesh.vertices = vertices;
		mr.sharedMesh.uv = uv;
		mr.sharedMesh.colors32 = colors;
	}
	/// <summary>
	/// Ends a touch: clears each strand's grabbed flag, sets every tagged interactive tool
	/// inactive, deactivates the current tool implementation and stops tool sounds.
	/// </summary>
	public void touchUp()
	{
		canTouchBeard = false;
		
		for (int i = 0; i < hairCount; i ++)
		{
			hairs[i].wasGrabbedLastFrame = false;
		}		
		foreach(GameObject o in interactiveTools)
        {
           InteractiveTool tool = (InteractiveTool)o.GetComponent("InteractiveTool");
           tool.setInactive();
        }
        
        // Tool value 0 has no implementation, so it is skipped.
        if (SharedGameState.Instance.activeTool > 0) {
			toolImplementations[(int)SharedGameState.Instance.activeTool].SetActive(false);
		}
		
		toolSounds.StopAllSounds ();
	}

    /// <summary>
    /// Receives the tool that was active before the change and switches it off.
    /// </summary>
    private void OnChangedActiveTool(ActiveTool oldTool)
    {
        if (oldTool > 0)
        {
            toolImplementations[(int)oldTool].SetActive(false);
        }
    }
	/* MAIN UPDATE LOOP ///////////////////////////////////////////////////*/////////////////////////
	void Update()
	{
		if (ignoreAll) return;
		
			// About one frame in five, one random strand updates its wet particle. Range with ints
			// excludes the upper bound, so r lies in 0 to hairCount minus 1.
			if (UnityEngine.Random.value > 0.8) {
				
				int r = UnityEngine.Random.Range(0, hairCount);
				
				hairs[r].UpdateWetParticle();
			}
		
		// About one frame in ten, a random strand plays its shampoo particle.
		if (UnityEngine.Random.value > 0.9) {
				
			int r = UnityEngine.Random.Range(0, hairCount);
			
			hairs[r].PlayShampooParticle();
		}
		
		
		// While the button is held, the simulation pauses and lastMousePosition is kept, so a drag
		// continues smoothly across frames.
		if (Input.GetMouseButton(0))
		{
			return;
		}
		lastMousePosition = null;		
		
		
		
		
		if (hairUpdates > 0)
		{
			for (int i = 0; i < hairCount; i ++)
			{
				hairs[i].UpdateHair();
			}
			hairUpdates --;
			// Only vertices are written back here; HandleInput also pushes colours and UVs.
			mr.sharedMesh.vertices = vertices;
		}

	}
	
	
    /// <summary>
    /// Converts the finger to a world position. The first sample only seeds lastMousePosition;
    /// later ones pass the current and previous positions plus smoothed delta time to the active
    /// tool, then push all three arrays.
    /// </summary>
    public void HandleInput(int currentFinger)
    {
		dt = Time.smoothDeltaTime;

		FingerGestures.Finger finger = FingerGestures.GetFinger(currentFinger);
		Vector3 currentMousePosition = FingerUtils.GetWorldPos(finger.Position);

		
		if (lastMousePosition == null)
		{
			lastMousePosition = new Point();
			lastMousePosition.p = currentMousePosition;		
			return;
		}
        if (SharedGameState.Instance.activeTool > 0)
        {
            toolImplementations[(int)SharedGameState.Instance.activeTool].Action(currentMousePosition, lastMousePosition.p, dt);
        }

		mr.sharedMesh.vertices = vertices;
		mr.sharedMesh.colors32 = colors;
		mr.sharedMesh.uv = uv;
		

		lastMousePosition.p = currentMousePosition;
	}
    
	/// <summary>
	/// Searches every point of every strand for the nearest one within 0.1 and installs the
	/// accessory on that strand. It returns false only when no point is that close.
	/// </summary>
	public bool DropAccessory(GameObject accessory)
	{
		int closestHairIndex = -1;
		float closestHairDistance = 0.1f;
		
		Vector3 accessoryOriginalPosition = accessory.transform.position;
		
		for (int i = 0; i < hairCount; i ++)
		{
			Hair currentHair = hairs[i];
			// Distance is measured in the strand's local space, and Vector2.Distance ignores z.
			Vector3 transformedPosition = currentHair.transform.InverseTransformPoint(accessoryOriginalPosition);
			for (int j = 0; j < currentHair.customLineRenderer.vertexCount; j++)
			{
				var targetPos = currentHair.customLineRenderer.m_Points[j].position;
				float distance = Vector2.Distance(targetPos, transformedPosition);
				
				if (currentHair.isBackHair)
				{
					// Back hair is penalised by 0.02, so a front point at 0.05 beats a back point
					// at 0.04, which counts as 0.06.
					distance += 0.02f;
				}
				if (distance < closestHairDistance)
				{
					closestHairDistance = distance;
					closestHairIndex = i;
				}
			}
		}

		Accessory accessoryComponent = accessory.GetComponent<Accessory>();
		if (closestHairIndex > -1)
		{
			Hair hair = hairs[closestHairIndex];
			// On back hair the accessory is first tried as a hat; if that fails, it still goes
			// into the hair.
			if (hair.isBackHair)
			{
				if ( DropHat(accessory) )
				{
					return true;
				}
			}
			
			accessoryComponent.InstallInHair(hair);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Tests the hat's four corners against the face collider (non-hats only), then the hats
	/// collider, then the neck collider; the first match wins and installs the item.
	/// </summary>
	public bool DropHat(GameObject hat)
	{
		Accessory hatComponent = hat.GetComponent<Accessory>();
		
		
		ArrayList targets = new ArrayList();

		GameObject faceCollider = GameObject.Find("FaceCollider");
		if (faceCollider != null && !hatComponent.isHat)
		{
			targets.Add(faceCollider);
		}

		GameObject hatsCollider = GameObject.Find("HatsCollider");
		if (hatsCollider != null)
		{
			targets.Add(hatsCollider);
		}
		

		GameObject neckCollider = GameObject.Find("NeckCollider");
		if (neckCollider != null)
		{
			targets.Add(neckCollider);
		}

		var rects = getCornersForObject(hatComponent.gameObject);
		// The corners are flattened to z = 0.
		for (int i = 0; i < 4; i ++) rects[i].z = 0;
		
		foreach(GameObject target in targets)
		{
			int numIntersections = 0;
		
			// Each ordered pair of distinct corners gives a ray limited to the corners' distance,
			// which makes 12 rays over edges and diagonals in both directions; any hit installs at
			// once.
			for (int i = 0; i < 4; i ++)
			{						
				for (int j = 0; j < 4; j ++)
				{
					if (i == j) continue;
			
					var ray = new Ray();
					ray.origin = rects[i];
					
					ray.direction = rects[j] - rects[i];
					
					RaycastHit hit;					
					if (target.GetComponent<Collider>().Raycast(ray, out hit, Vector3.Distance(rects[i], rects[j])))
                    {
                        hatComponent.InstallInTarget(target);
                        return true;
                    }
                }
					
				var bounds = target.GetComponent<Collider>().bounds;
			
				if (bounds.Contains(rects[i]))
				{
					numIntersections ++;
				}
			}
			// With no ray hit, the target still counts when at least two corners lie inside its
			// world-space bounds box.
			if (numIntersections > 1)
            {
                hatComponent.InstallInTarget(target);
                return true;
            }
        }
		
		
		return false;
	}
	
	/// <summary>
	/// Returns the BoxCollider footprint corners in world space, ordered top-left, top-right,
	/// bottom-left, bottom-right. The matrix is captured before the rotation is set to identity for
	/// reading extents, so the corners keep the original rotation. Extents are divided by scale
	/// because the matrix applies scale again. The original rotation is restored before returning.
	/// </summary>
	Vector3[] getCornersForObject(GameObject g)
    {
        var ltwMatrix = g.transform.localToWorldMatrix;
        var oldRot = g.transform.rotation;
        g.transform.rotation = Quaternion.identity;
        Vector3[] rect = new Vector3[4];

        var extents = g.GetComponent<Collider>().bounds.extents;

        extents.x /= g.transform.localScale.x;
        extents.y /= g.transform.localScale.y;
        float zOffset = 0f;

        var collider = g.GetComponent<Collider>() as BoxCollider;

        var c = collider.center;


        rect[0] = ltwMatrix.MultiplyPoint(new Vector3(c.x - extents.x, c.y + extents.y, zOffset));
        rect[1] = ltwMatrix.MultiplyPoint(new Vector3(c.x + extents.x, c.y + extents.y, zOffset));
        rect[2] = ltwMatrix.MultiplyPoint(new Vector3(c.x - extents.x, c.y - extents.y, zOffset));
        rect[3] = ltwMatrix.MultiplyPoint(new Vector3(c.x + extents.x, c.y - extents.y, zOffset));

        g.transform.rotation = oldRot;

        return rect;
    }

	
	
	
	
	/// <summary>
	/// Checks the starting object itself as well, and keeps descending into matches, so every
	/// object with that name at any depth is deactivated.
	/// </summary>
	public void DeactivateChildrenOfName(GameObject current, string name)
	{
		if (current.transform.name == name)
		{
			current.SetActive(false);
		}
		for (int i = 0; i < current.transform.childCount; i ++)
		{
			DeactivateChildrenOfName(current.transform.GetChild(i).gameObject, name);
		}
	}
	
	/// <summary>
	/// Adds matches in depth-first pre-order, starting object included.
	/// </summary>
	public void PopulateListWithChildrenOfName(Transform current, string name, List<GameObject> list)
	{
		if (current.name == name)
		{
			list.Add(current.gameObject);
		}
		for (int i = 0; i < current.transform.childCount; i ++)
		{
			PopulateListWithChildrenOfName(current.GetChild(i), name, list);
		}
	}


    public void OnFreemiumStateChange(FreemiumState state)
    {

    }
}
