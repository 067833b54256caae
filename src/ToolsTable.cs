/*
 * A paged tool table. Pages are the active child ToolGroups, sorted by their camera position for
 * the current freemium state, and each page's x is its group's local x. Touching the table or a
 * tool starts a drag that slides the camera holder horizontally, with resistance past the end
 * pages. On release, a quick swipe steps one page and a slow drag snaps to the nearest page. Each
 * frame the camera eases toward its page and the pagination marker slides after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolsTable : MonoBehaviour, IFreemiumStateListener
{
	public GameObject[] tablePlanes;
	public GameObject[] paginationMarkers;
	public GameObject paginationMarker;
	public GameObject selectedToolMarker;
	public GameObject paintBucketsHolder;
	public GameObject cameraHolder;
	public int cameraPage = 0;
	
	private GameObject[] markers;
	
	/// <summary>
	/// Update and PositionPagination both return early while this index is outside their arrays.
	/// </summary>
	private int currentPage = 3;
	private ToolSounds toolSounds;
	private bool isDragging = false;
	private Vector3 startPosition;
	private float[] positions;
	private float distanceTraveled = 0;
	private WallpaperManager wallpaperManager;
	
	List<ToolGroup> toolGroups = new List<ToolGroup>();
	
	// Use this for initialization
	void Start ()
	{
		toolSounds = GameObject.Find ("Sounds").GetComponent<ToolSounds>();
		wallpaperManager = GameObject.Find ("Wallpaper").GetComponent<WallpaperManager>();
		// The handler is applied once straight away, so pages, positions and markers exist before
		// the first Update. OnDisable's new delegate still unsubscribes this handler, because
		// delegates compare by target and method.
		OnFreemiumStateChange(SharedGameState.Instance.FreemiumState);
		SharedGameState.Instance.FreemiumStateChange += new SharedGameState.ChangeFreemiumStateEventHandler(OnFreemiumStateChange);
		SelectToolInActiveGroup();
	}
	
	void OnDisable ()
	{
		SharedGameState.Instance.FreemiumStateChange -= new SharedGameState.ChangeFreemiumStateEventHandler(OnFreemiumStateChange);
	}

	// Update is called once per frame
	void Update ()
	{
		PositionPagination();

		if (isDragging) {
			return; //don't lerp when camera is being dragged
		}
		
		if (currentPage >= positions.Length) {
			return;
		}
		
		Vector3 position = currentPagePosition();
		if (Vector3.Distance (position, cameraHolder.transform.position) > 0.001f) {
			Vector3 p = cameraHolder.transform.position; 
			// Smooths in two stages: first a 7% blend toward the target, then a lerp by
			// 4.5*deltaTime. At 60 fps that lerp factor is 0.075.
			p = 0.93f * p + 0.07f * position;  
			cameraHolder.transform.position = Vector3.Lerp (p, position, 4.5f * Time.deltaTime);
		}
	}
	
	Vector3 currentPagePosition()
	{
		Vector3 position = new Vector3();
		position.x = positions[currentPage];
		
		// The vector starts at zero, so only x depends on the page; y and z are always 1.6 and
		// 2.3.
		position.y += 1.6f;
		position.z += 2.3f;
		return position;
	}
	
	public void ForceToCameraPage()
	{
		currentPage = cameraPage;
		cameraHolder.transform.position = currentPagePosition();
		startPosition = cameraHolder.transform.position;
	}

	private void PositionPagination ()
	{
		if (currentPage >= markers.Length)
		{
			return;
		}

		Vector3 targetPosition = markers[currentPage].transform.position;
		Vector3 currentPosition = paginationMarker.transform.position;
		// Closes 5% of the remaining gap each frame, so the slide speed depends on the frame rate.
		currentPosition.x = currentPosition.x * 0.95f + targetPosition.x * 0.05f;
		
		paginationMarker.transform.position = currentPosition;
	}
	
	public void onTouchUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		isDragging = false;

		distanceTraveled = 0;
		// A release within 0.1 of where the touch began counts as a tap, and the page stays the
		// same.
		if (Vector3.Distance (startPosition, cameraHolder.transform.position) < 0.1f) { 
			//no drag
			return; 
		}

		int previousPage = currentPage;

		if (timeHeldDown < 0.3) { //if it took less than 0.3 sec to perform swipping
			DetectSideSwipe (timeHeldDown);
		} else {
			GoToClosestPage ();
		}

		if (currentPage != previousPage) {
			SelectToolInActiveGroup();
			// Page 2 is the one the wallpaper manager treats as the photo page.
			if (currentPage == 2) {
				wallpaperManager.isOnPhotoPage(true);
			} else {
				wallpaperManager.isOnPhotoPage(false);
			}
		}
	}

	private void GoToClosestPage() {
		float minDist = 99f;
		int minIndex = -1;
		
		for (int i = 0; i < toolGroups.Count; i++)
		{
			float diff = Mathf.Abs(cameraHolder.transform.position.x - positions[i]);
			// The current page gets a 1.3 penalty so that a slow drag favours leaving it. For
			// example, with the camera 0.5 from the current page and 1.0 from its neighbour, the
			// scores are 1.8 and 1.0, so the neighbour wins.
			if (i == currentPage) {
				diff += 1.3f;
			}
			
			if (diff < minDist) {
				minDist = diff;
				minIndex = i;
			}
		}
		
		// Stays -1 if there are no groups.
		currentPage = minIndex; //set the closest page (that hasn't been dragged left or right)
	}
	
	void DetectSideSwipe(float timeHeldDown)
	{
		float diff = startPosition.x - cameraHolder.transform.position.x;
		float minDiff = 0.05f;
		
		if (diff > minDiff) {
			// A positive diff means the camera moved toward a smaller x. Either way the page
			// changes by only one, whatever the drag length, and is then clamped to the valid
			// range.
			currentPage ++;
		} else if (diff < -minDiff) {
			currentPage --;
		}
		
		if (currentPage < 0) {
			currentPage = 0;
		} else if (currentPage > toolGroups.Count - 1) {
			currentPage = toolGroups.Count - 1;
		}
	}

	public void onTouchMoved(int fingerIndex, Vector2 fingerPos)
	{
		Vector2 previousFingerPos = FingerGestures.GetFinger(fingerIndex).PreviousPosition;
		Vector2 currentFingerPos = FingerGestures.GetFinger(fingerIndex).Position;

		distanceTraveled += Mathf.Abs(previousFingerPos.x - currentFingerPos.x);
		if (distanceTraveled < 20f) {
			return; //let the touch become an inch-wide swipe before starting to move camera
		}
		
		// The camera holder's z is used as the depth, so both screen points project onto the same
		// plane.
		float raycastDistance = cameraHolder.transform.position.z;
		Vector3 currentPosition = new Vector3 (currentFingerPos.x, currentFingerPos.y, raycastDistance);
		Vector3 prevPosition = new Vector3 (previousFingerPos.x, previousFingerPos.y, raycastDistance);
		
		Vector3 currentPoint = Camera.main.ScreenToWorldPoint(currentPosition);
		Vector3 prevPoint = Camera.main.ScreenToWorldPoint(prevPosition);
		
		Vector3 cameraPosition = cameraHolder.transform.position;
		float dist = prevPoint.x - currentPoint.x;
		float newPosition = cameraPosition.x + dist;
		
		// Past either end position, the drag is scaled by 0.45 to give a rubber-band feel.
		if (newPosition > positions [0]) {
			dist *= 0.45f;
		} else if (newPosition < positions [toolGroups.Count - 1]) {
			dist *= 0.45f;
		}

		cameraPosition.x += dist;
		
		cameraHolder.transform.position = cameraPosition;
	}
	
	public bool shouldAcceptTouch(int fingerIndex, Vector2 fingerPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));
		
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit)) {
			return false;
		}
		
		// Recorded for every touch that hits a collider; onTouchUp and DetectSideSwipe measure the
		// drag from this point.
		startPosition = cameraHolder.transform.position;
		
		if (hit.collider.tag == "ToolsTable") {
			//drag if the user touched the table
			isDragging = true;
			return true;
		}
		
		foreach (ToolGroup toolGroup in toolGroups)
		{
			GameObject toolHolder = toolGroup.ToolWithCollider(hit);
			
			if (toolHolder == null) {
				continue; //didn't hit this tool group
			}
			
			if (toolGroup.IsInactiveTool(toolHolder)) {
				//drag if the tool wasn't selected
				isDragging = true;
				return true;
			}
			
			//something active was touched
			toolSounds.DidSelectTool();
			isDragging = true;
			PositionMarkerForTool (toolHolder);
			
			Tool toolHolderScript = toolHolder.GetComponent("Tool") as Tool;
			if (toolHolderScript != null && toolHolderScript.InstantOn)
			{
				isDragging = false;	// the touch goes to the tool: no touch up comes back here
				return false;
			}
			
			return true;
		}

		return false;
	}
	
	private void PositionMarkerForTool (GameObject toolHolder)
	{
		if (toolHolder == null) {
			return;
		}
		
		Tool tool = toolHolder.GetComponent<Tool>();
		
		if (tool != null && tool.hideToolMarker) {
			selectedToolMarker.SetActive(false);
		} else {
			selectedToolMarker.SetActive(true);
		}
		
		Vector3 toolPosition = toolHolder.transform.position;
		
		selectedToolMarker.transform.position = new Vector3 (toolPosition.x, selectedToolMarker.transform.position.y, toolPosition.z);
	}

	private void SelectToolInActiveGroup ()
	{
		foreach (ToolGroup toolGroup in toolGroups)
		{
			if (toolGroup.groupIndex == currentPage) {
				toolGroup.DidSelectGroup();
				PositionMarkerForTool(toolGroup.currentToolHolder());
			}
		}
	}
	
	public void OnFreemiumStateChange(FreemiumState state) {
		foreach (GameObject marker in paginationMarkers)
		{
			marker.SetActive(false);
		}
		
		// Listeners include inactive children, while the page list below takes only active ones.
		// Every group is notified, but paging covers only the groups that are active afterwards.
		ToolGroup[] components = GetComponentsInChildren<ToolGroup>(true);
		
		foreach (ToolGroup toolGroup in components)
		{
			IFreemiumStateListener listener = toolGroup as IFreemiumStateListener;
			if (listener != null) {
				listener.OnFreemiumStateChange(state);
			}
		}
		
		toolGroups.Clear();
		toolGroups.AddRange(GetComponentsInChildren<ToolGroup>(false));
		// The comparison is y against x, so the order is descending and the largest camera
		// position value becomes page 0.
		toolGroups.Sort(delegate(ToolGroup x, ToolGroup y) { 
			if (state == FreemiumState.Free) {
				return  y.cameraPosition.freeState.CompareTo(x.cameraPosition.freeState);
			} else {
				return  y.cameraPosition.premiumState.CompareTo(x.cameraPosition.premiumState);
			}
		});
		
		positions = new float[toolGroups.Count];

		markers = GetMarkersForState(state);
		
		for (int i = 0; i < toolGroups.Count; i++)
		{
			ToolGroup toolGroup = toolGroups[i];
			toolGroup.groupIndex = i;
			positions [i] = toolGroup.transform.localPosition.x;
			
			// This assumes there are at least as many markers as groups.
			markers[i].SetActive(true);
		}
		
		// Re-picks the page around the current camera x, then snaps the pagination marker there
		// instead of easing it.
		GoToClosestPage();
		Vector3 paginationPos = paginationMarker.transform.position;
		paginationPos.x = markers[currentPage].transform.position.x;
		paginationMarker.transform.position = paginationPos;
		
		SelectToolInActiveGroup();
	}

	private GameObject[] GetMarkersForState(FreemiumState state) {
		if (state == FreemiumState.Free) {
			// In the free state the first and last markers are dropped; for example, six markers
			// become indices 1 to 4.
			GameObject[] freeMarkers = new GameObject[paginationMarkers.Length - 2];
			System.Array.Copy(paginationMarkers, 1, freeMarkers, 0, freeMarkers.Length);
			return freeMarkers;
		}

		return paginationMarkers;
	}
}
