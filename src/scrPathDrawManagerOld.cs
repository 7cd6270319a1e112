/*
 * A general touch manager that latches each finger on Began into one of four modes and routes the
 * finger's later samples by that mode. Mode 1 keeps state here: it records raycast ground points
 * in recordedTouches and hands finished lists to pathList. Modes 3 and 4 send points to the
 * scrPathDrawReceiverOld hit at the touch start, as raw path points or as averaged samples.
 * latchPicks, onlyLatchPicks and keepAllPaths decide which mode a touch gets. Update runs all of
 * this once per frame unless scrTimeKeeper is paused.
 */
using UnityEngine;
using System.Collections;
 
// generic touch screen manager system - tracks finger ID, on-screen relevant objects (such as draw surfaces, sprites)

public class scrPathDrawManagerOld : MonoBehaviour 
{
 
    /// <summary>
    /// One sampled ground point for a finger recording locally.
    /// </summary>
    private class PdmRecordedTouch
    {
		public float time;
		public int finger;
        public Vector3 pos;
		public TouchPhase phase;
		public int tapCount;
		public GameObject obj;
		public scrPathDrawReceiverOld recv;
    }
	
	private class PdmAverageTouch
	{
		public float startTime;
		public int finger;
		public Vector3 pos;
		public Vector3 vel;
		public TouchPhase phase;
		public GameObject obj;
		public scrPathDrawReceiverOld recv;
	}
	
	int tapCount = 0;
	GameObject mainCamera;
	scrTimeKeeper sTK;
	float tapTimeWindow = 0;
	float tapTimeDelta = 0.3f;
	
	int maxTouches = 15;
	/// <summary>
	/// Latch mode per slot: 0 none, 1 addPath, 2 average, 3 watchPath, 4 watchAveragePath.
	/// </summary>
	int[] latchedTouches = new int[15];
	/// <summary>
	/// An entry stays null until a mode-1 latch allocates it.
	/// </summary>
	ArrayList[] recordedTouches = new ArrayList[15];
	ArrayList pathList = new ArrayList();
	scrPathDrawReceiverOld[] latchedRecv = new scrPathDrawReceiverOld[15];
	PdmAverageTouch[] averageTouches = new PdmAverageTouch[15];
	
	public bool logTouches = false;
	
	public GUIText debugText;
	
	public bool keyboardInput = false;

	public bool onlyLatchPicks = false;
	public bool latchPicks = true;
	public bool keepAllPaths = false;
 
	// Initialize
	void Start() 
	{
	}
	
	void Awake() {
		mainCamera = GameObject.Find("Main Camera");
		sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
	}
	
	/// <summary>
	/// Frees a slot so the next Began on it can latch again.
	/// </summary>
	public void ClearFingerID(int fid) {
		latchedRecv[fid] = null;
		latchedTouches[fid] = 0;
	}
	
	bool mouseWasDown = false;
	
	public LineRenderer pathRenderer;
	
	private void CreateDrawPath(int fingerId) {
		if (recordedTouches[fingerId].Count > 0) {
			pathRenderer.enabled = true;
			// Vertex 0 is the object's position, followed by the finger's points in order.
			pathRenderer.SetVertexCount (recordedTouches[fingerId].Count+1);
			pathRenderer.SetPosition(0, transform.position);
			for (int i=0;i<recordedTouches[fingerId].Count;++i) {
				pathRenderer.SetPosition (i+1,((PdmRecordedTouch)recordedTouches[fingerId][i]).pos);
			}
		} else {
			pathRenderer.enabled = false;
			pathRenderer.SetVertexCount(0);
		}
	}
	
	private Vector3? FindGround(Vector2 touch) {
		// Ground is layer 8; a hit is lifted one unit, and a miss within 1000 units returns null
		// so the sample is dropped.
		int layerMask = (1 << 8);

		Ray ray = mainCamera.camera.ScreenPointToRay (new Vector3(touch.x, touch.y));
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast (ray, out hit, 1000, layerMask)) {
			Vector3 v = hit.point;
			v.y += 1.0f;
			return v;
		}
		return null;
	}
	
	Vector3 lastPathPoint;
	public int pickerLayer;
	
	private void AveragePathPoint(Vector2 touch, TouchPhase phase, int finger) {
	}
	
	private void AddPathPoint(Vector2 touch, TouchPhase phase, int finger) {
		PdmRecordedTouch recTouch = new PdmRecordedTouch();
		Vector3? ground = FindGround(touch);
		if (ground == null) return;
		recTouch.pos = ground.Value;
		// Keeps a point that starts the list or lies more than about 1.22 units from the last kept
		// point; the line is not redrawn from here.
		if (recordedTouches[finger].Count == 0 || (recTouch.pos-lastPathPoint).sqrMagnitude > 1.5f) {
			recTouch.time = sTK.f_time;
			recTouch.finger = finger;
			recTouch.phase = phase;
			recTouch.tapCount = 1;
			recordedTouches[finger].Add (recTouch);
			lastPathPoint = recTouch.pos;
		}
	}
	
	public string delegateGameObjectFunctionName;
	
	private void FinishPath(int finger) {
		// Stores the finger's list object itself in pathList.
		pathList.Add(recordedTouches[finger]);
	}
	
	void ProcessTouches() {

		
		int touchCount = 1;
		Touch touch;
		int fingerId = 0;
		TouchPhase phase = TouchPhase.Stationary;
		int tapCount = 1;
		
		// Mouse emulation is skipped only on iPhone; Android uses the mouse branch when
		// keyboardInput is set.
		if (keyboardInput && Application.platform != RuntimePlatform.IPhonePlayer) {
			if (Input.GetMouseButton(0)) {
				touchCount = 1;
				fingerId = 0;
				if (!mouseWasDown) {
					phase = TouchPhase.Began;
				} else {
					phase = TouchPhase.Moved;				
				}
			}
			if (Input.GetMouseButtonUp(0)) {
				touchCount = 1;
				fingerId = 0;
				phase = TouchPhase.Ended;
			}
		} else {
			touchCount = Input.touchCount;
		}
		
		for (int i = 0; i < touchCount; i++) 
		{
			Vector2 pos;
			if (keyboardInput && Application.platform != RuntimePlatform.IPhonePlayer) {
				pos = Input.mousePosition;
			} else {
		        touch = Input.GetTouch(i);
				pos = touch.position;
				fingerId = touch.fingerId;
				phase = touch.phase;
				tapCount = touch.tapCount;
			}

// it's not clear to me that more here equates to more fingers - just treated as an arbitrary tracking ID, so modulating this safely must be ok
			if (fingerId >= maxTouches) {
				// e.g. id 17 with 15 slots maps to slot 2.
				fingerId %= maxTouches;
			}
			bool latchedMyPick = false;
			RaycastHit hitForPick = new RaycastHit();

// 0 = not latched
// "addPath" = 1, "averagePath" = 2 
			if (phase == TouchPhase.Began) {
				// With latchPicks, a start on a scrPathDrawReceiverOld in pickerLayer gives mode 3
				// if keepAllPaths is set and mode 4 if not. A start elsewhere gives mode 1 unless
				// onlyLatchPicks is set, which leaves the finger free. Without latchPicks every
				// Began gives mode 1.
				if (latchPicks) {
					int layerMask = (1 << pickerLayer);
					
					Ray ray = mainCamera.camera.ScreenPointToRay (new Vector3(pos.x, pos.y));
					if (Physics.Raycast(ray, out hitForPick, 1000, layerMask) &&
						hitForPick.transform.gameObject.GetComponent("scrPathDrawReceiverOld"))
					{
						latchedMyPick = true;
						if (keepAllPaths) {
							latchedTouches[fingerId] = 3;  // watchPath
						} else {
							latchedTouches[fingerId] = 4;  // watchAveragePath
						}
					} else if (!onlyLatchPicks) {
						latchedMyPick = true;
						latchedTouches[fingerId] = 1; //addPath
					}
				} else {
					latchedMyPick = true;
					latchedTouches[fingerId] = 1; //addPath
				}
			}
			
			// start latched (touch phase == began), could be average, path add, none (tapCount, wait), SRCV or SRCV average
			if (latchedMyPick) {
				if (tapTimeWindow > 0) {
					this.tapCount++;
				} else {
					this.tapCount = 1;
					tapTimeWindow = tapTimeDelta;
				}
				if (latchedTouches[fingerId] == 1) { //addPath
					// A new list replaces the finger's earlier points.
					recordedTouches[fingerId] = new ArrayList();
					AddPathPoint(pos, phase, fingerId);
				} else if (latchedTouches[fingerId] == 2) { //average
					averageTouches[fingerId] = new PdmAverageTouch();
					AveragePathPoint(pos, phase, fingerId);					
				} else if (latchedTouches[fingerId] == 3) { //watchPath
					// The receiver is kept in the slot for the rest of the touch.
					latchedRecv[fingerId] = hitForPick.transform.gameObject.GetComponent("scrPathDrawReceiverOld") as scrPathDrawReceiverOld;
					latchedRecv[fingerId].AddPathPoint(pos, phase, fingerId);					
				} else {  //watchAveragePath
					latchedRecv[fingerId] = hitForPick.transform.gameObject.GetComponent("scrPathDrawReceiverOld") as scrPathDrawReceiverOld;
					latchedRecv[fingerId].AveragePathPoint(pos, phase, fingerId);					
				}
			}
			else if (latchedTouches[fingerId] > 0) { // latched to specific manager or object
				// Keeps the highest tap count the platform reported during the touch.
				if (tapCount > this.tapCount) {
					this.tapCount = tapCount;
				}
				if (phase == TouchPhase.Stationary) { 
					// Stationary updates only receivers, modes 3 and 4; the local modes ignore it.
					if (latchedTouches[fingerId] != 1 && latchedTouches[fingerId] != 2) { // not addPath or average
						latchedRecv[fingerId].avePhase = phase;
					}
				}
				else if (phase == TouchPhase.Moved) { 
					if (latchedTouches[fingerId] == 1) {//addPath
						AddPathPoint(pos, phase, fingerId);					
					} else if (latchedTouches[fingerId] == 2) { //average
						AveragePathPoint(pos, phase, fingerId);			
					} else if (latchedTouches[fingerId] == 3) { //watchPath
						latchedRecv[fingerId].AddPathPoint(pos, phase, fingerId);					
					} else {  //watchAveragePath
						latchedRecv[fingerId].AveragePathPoint(pos, phase, fingerId);					
					}
				}
				else if (phase == TouchPhase.Ended) { 
					if (latchedTouches[fingerId] == 1) {//addPath
						AddPathPoint(pos, phase, fingerId);					
						FinishPath(fingerId);
					} else if (latchedTouches[fingerId] == 2) { //average
						AveragePathPoint(pos, phase, fingerId);			
						FinishPath(fingerId);
					} else if (latchedTouches[fingerId] == 3) { //watchPath
						latchedRecv[fingerId].AddPathPoint(pos, phase, fingerId);					
						latchedRecv[fingerId].FinishPath(fingerId);
					} else {  //watchAveragePath
						latchedRecv[fingerId].AveragePathPoint(pos, phase, fingerId);					
						latchedRecv[fingerId].FinishPath(fingerId);
					}
					// Every Ended unlatches, whatever the mode.
					latchedTouches[fingerId] = 0;  //done
					latchedRecv[fingerId] = null;
				}
				
				else if (phase == TouchPhase.Canceled) {
					// A cancel adds no final point; mode 2 is simply unlatched.
					if (latchedTouches[fingerId] == 1) {//addPath
						FinishPath(fingerId);
					} else if (latchedTouches[fingerId] >= 3) { //watchPath, watchAveragePath
						latchedRecv[fingerId].FinishPath(fingerId);
					}
					latchedTouches[fingerId] = 0;  //done
					latchedRecv[fingerId] = null;
				}
				
			}
			if (logTouches) {
				Debug.Log(string.Format("Touch: {0}   ID: {1}   Phase:{2}   Position:{3}   Delta:{4}   @  {5}", i, fingerId, phase, pos, Input.mousePosition, sTK.f_time));
			}
			
		}
		// Taken from the last processed touch, which is what turns a held mouse button from Began
		// into Moved.
		mouseWasDown = phase == TouchPhase.Began || phase == TouchPhase.Moved;
	}

	
	void Update() {
		if (!sTK.b_paused) {
			// The tap window shrinks before input is read each frame.
			tapTimeWindow -= Time.deltaTime;
			ProcessTouches();
		}
	}	
}
