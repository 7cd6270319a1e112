/*
 * Turns screen touches into a path of ground points and drives this object's rigidbody along it
 * one point at a time. AddPathPoint raycasts each touch onto the ground and keeps it only if it
 * lies far enough from the last kept point, and CreateDrawPath shows the remaining points as a
 * line. FixedUpdate calls MoveAlongPath, which steers toward the first point and drops it once the
 * distance to it starts growing. A manager hands out the finger id through SetFingerID, and
 * InitVars gives it back. All timing comes from the shared scrTimeKeeper, so movement stops while
 * its delta is zero.
 */
using UnityEngine;
using System.Collections;

public class scrPathDrawReceiverOld : MonoBehaviour {
	/// <summary>
	/// One stored path point; of its fields, only pos is read back, by the drawing and movement
	/// code.
	/// </summary>
	public class RecordedTouch {
		public float time;
		public int finger;
		public Vector3 pos;
		public TouchPhase phase;
		public int tapCount;
		public GameObject obj;
	}
	
	private int tapCount = 0;
	private GameObject mainCamera;
	private scrTimeKeeper sTK;
	private float tapTimeWindow;
	private float tapTimeDelta = 0.3f;
	private int lastFingerId = -1;
	private Vector2 fingerDownPos;
	private float fingerDownTime;
	private float firstDeltaTime = 0.5f;
	private float lastTouchTime;
	private ArrayList recordedTouches = new ArrayList();
	
	public bool logTouches = false;
	public GUIText debugText;
	public bool keyboardInput = false;
	public bool onlyLatchPicks = false;
	public bool keepAllPaths = false;
	private bool mouseWasDown = false;
	
	public int fingerId;
	public LineRenderer pathRenderer;
	private Vector3 lastPathPoint;
	public int pickerLayer = 0;
	
	public string delegateGameObjectFunctionName;
	
	// these are for feathering
	public Vector3 avePos;
	public Vector3 aveVel;
	public TouchPhase avePhase;
	
	protected scrPathDrawManager _pdm; // set when the manager creates us
	
	private Vector3 targetPos;
	private Vector3 targetDir;
	
	public float speed = 10f;
	private float smooth = 5f;
	
	/// <summary>
	/// Squared distance to the current target at the previous step; the huge start value keeps the
	/// first comparison from ever counting as an overshoot.
	/// </summary>
	private float lastDist = 9999999f;
	
	/// <summary>
	/// Set when a point goes into an empty list, so MoveAlongPath re-aims at the new first point
	/// once.
	/// </summary>
	private bool newPath = false;
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// _pdm is nulled before InitVars so that InitVars does not try to hand a finger id back to a
	/// manager that was never set.
	/// </summary>
	void Awake() {
		mainCamera = GameObject.Find("Main Camera");
		sTK = FindObjectOfType( typeof( scrTimeKeeper ) ) as scrTimeKeeper;
		
		_pdm = null;
		InitVars();
	}
	
	/// <summary>
	/// ClearFingerID dereferences _pdm, so the id is only released when a manager has assigned one.
	/// </summary>
	public void InitVars() {
		avePos = Vector3.zero;
		aveVel = Vector3.zero;
		avePhase = TouchPhase.Stationary;
		if (_pdm != null) {
			ClearFingerID();
		}
	}
	
	public void SetFingerID(scrPathDrawManager pdm, int fid) {
		_pdm = pdm;
		fingerId = fid;
	}
	
	void ClearFingerID() {
		_pdm.ClearFingerID(fingerId);
		fingerId = -1;
	}
	
	/// <summary>
	/// Vertex 0 is the object's current position, followed by each stored point; three points give
	/// four vertices.
	/// </summary>
	void CreateDrawPath() {
		if(recordedTouches.Count > 0) {
			pathRenderer.enabled = true;
			pathRenderer.SetVertexCount(recordedTouches.Count + 1);
			pathRenderer.SetPosition(0, transform.position);
			for (int i=0;i<recordedTouches.Count;++i) {
				pathRenderer.SetPosition(i + 1, (recordedTouches[i] as RecordedTouch).pos);
			}
		}
		else {
			pathRenderer.enabled = false;
			pathRenderer.SetVertexCount(0);
		}
	}
	
	Vector3? FindGround(Vector2 touch) {
		// 1 << 8 is 256, so the raycast hits colliders on layer 8 only.
		int layerMask = 1 << 8;
		Ray ray = mainCamera.camera.ScreenPointToRay(new Vector3(touch.x,touch.y));
		RaycastHit hit;
		hit = new RaycastHit();
		
		if(Physics.Raycast(ray,out hit,1000.0f,layerMask)) {
			Vector3 rVal =  hit.point;
			rVal.y += 1; // a bit above the ground
			return rVal;
		}
		// A miss returns null, and no point is recorded for it.
		return null;
	}
	
	// this is an ave for smth that doesn't move too much
	// so that my feathering technique will work.  sigh.
	public void AveragePathPoint(Vector2 touch, TouchPhase phase, int finger)  {
		if(phase == TouchPhase.Began) {
			aveVel = Vector3.zero;
		}
		else {
			Vector3 v = (new Vector3(touch.x, touch.y, 0.0f) - avePos);
			// Lerp clamps its factor to 0..1: at a delta of 0.02 the velocity moves 20% toward v,
			// and at 0.1 or more it jumps straight to v.
			aveVel = Vector3.Lerp(aveVel, v, sTK.f_deltaTime*10f);
		}
		// The Vector2 converts to a Vector3 with z 0, the same plane that v is measured in above.
		avePos = touch;
		avePhase = phase;
	}
	
	public void AddPathPoint(Vector2 touch, TouchPhase phase, int finger) {
		RecordedTouch rt = new RecordedTouch();
		Vector3? ground = FindGround(touch);
		if (ground == null) return;
		rt.pos = ground.Value;
		// sqrMagnitude avoids a square root: a point is kept only if it lies more than about 1.22
		// units (the square root of 1.5) from the last kept point.
		if(recordedTouches.Count == 0 || (rt.pos - lastPathPoint).sqrMagnitude > 1.5f ) {
			rt.time = sTK.f_time;
			rt.finger = finger;
			rt.phase = phase;
			rt.tapCount = 1;
			if (recordedTouches.Count == 0) {
				newPath = true;
			}
			recordedTouches.Add(rt);
			lastPathPoint = rt.pos;
		}
	}
	
	/// <summary>
	/// Only the averaged phase changes; the recorded points stay and are still followed.
	/// </summary>
	public void FinishPath(int finger) {
		avePhase = TouchPhase.Ended;
	}
	
	
	void MoveAlongPath() {
		// The path is followed when points exist and mouseWasDown is false, or when more than two
		// points exist whatever the mouse state.
		if ((recordedTouches.Count > 0 && !mouseWasDown) || recordedTouches.Count > 2) {
			// a new target has been set... rebuild the direction
			if (newPath) {
				newPath = false;
				targetPos = (recordedTouches[0] as RecordedTouch).pos;
				// update new target direction
				targetDir = (targetPos-transform.position).normalized;
			}
			// Step length is speed times delta: 10 × 0.02 moves 0.2 units per call.
			rigidbody.MovePosition(rigidbody.position + targetDir*speed*sTK.f_deltaTime);
			
			// make smooth rotation in the direction we are moving
			if(targetDir != Vector3.zero) {
				// The guard is needed because LookRotation is undefined for a zero direction.
				transform.rotation = Quaternion.Slerp(transform.rotation, 
						Quaternion.LookRotation(targetDir), sTK.f_deltaTime*smooth);
			}
			
			float cDist = (targetPos-transform.position).sqrMagnitude;
			// A growing distance means the closest approach has passed: distances 4, 1, 0.25 and
			// then 0.36 remove the point at the 0.36 step.
			if(cDist > lastDist) {
				// we overshot, remove the touch
				recordedTouches.RemoveAt(0);
				
				// and reset the target
				if(recordedTouches.Count > 0) {
					targetPos = (recordedTouches[0] as RecordedTouch).pos;
				}
				else {
					// With no points left, the target is the current position, so targetDir
					// becomes zero and the object stops.
					targetPos = transform.position;
				}
				targetDir = (targetPos-transform.position).normalized;
				
				// Redrawn so the line starts at the object and no longer includes the removed
				// point.
				CreateDrawPath();
				
				// Reset so the new target is not compared against the small final distance to the
				// old one.
				lastDist = 9999999f;
			}
			else {
				lastDist = cDist;
			}
		}
		else {
			// With no path to follow, the object keeps moving along its last heading.
			rigidbody.MovePosition(rigidbody.position + targetDir*speed*sTK.f_deltaTime);
			// make smooth rotation in the direction we are moving
			if(targetDir != Vector3.zero) {
				transform.rotation = Quaternion.Slerp(transform.rotation, 
							Quaternion.LookRotation(targetDir), sTK.f_deltaTime*smooth);
			}
		}
	}
	
	void FixedUpdate() {
		MoveAlongPath();
	}
	
	/// <summary>
	/// Discards every point, aims straight at pos and hides the line.
	/// </summary>
	void ResetTarget(Vector3 pos) {		
		recordedTouches = new ArrayList();
		
		targetPos = pos;
		targetDir = (targetPos - transform.position).normalized;
		
		mouseWasDown = false;
		pathRenderer.enabled = false;
	}
}
