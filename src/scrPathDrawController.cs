/*
 * Turns a touch or mouse drag into a path on the ground and moves this object's rigidbody along
 * it. Update calls ProcessTouches, which latches a finger on its Began phase and feeds raycast
 * ground points into that finger's list through AddPathPoint. CreateDrawPath copies that list into
 * the LineRenderer. FixedUpdate steers toward the first point in the list of the last finger
 * latched in mode 1, and removes each point once it is reached. Drawing and movement therefore
 * edit the same list. All of this stops while the scrTimeKeeper reports paused.
 */
using UnityEngine;
using System.Collections;
 
public class scrPathDrawController : MonoBehaviour 
{
 
    /// <summary>
    /// One sampled path point; AddPathPoint writes only pos, time, finger, phase and tapCount.
    /// </summary>
    class RecordedTouch
    {
		public float time;
		public int finger;
        public Vector3 pos;
		public TouchPhase phase;
		public int tapCount;
		public GameObject obj;
    }
	
	/// <summary>
	/// Per-finger record allocated when a touch latches in averaging mode, code 2.
	/// </summary>
	class AverageTouch
	{
		public float startTime;
		public int finger;
		public Vector3 pos;
		public Vector3 vel;
		public TouchPhase phase;
		public GameObject obj;
	}
	
	
	int tapCount = 0;
	
	// these are the variables that affect the user
	public float speed = 10.0f;
	float smooth = 5.0f;
	
	GameObject mainCamera;
	scrTimeKeeper sTK;
	/// <summary>
	/// Seconds left in which another latched touch counts as a follow-up tap; Update subtracts
	/// frame time, so the value goes negative between taps.
	/// </summary>
	float tapTimeWindow = 0;
	float tapTimeDelta = 0.3f;
	
	int lastFingerId = -1;        					// Finger we are using to track our gesture
	Vector2 fingerDownPos;
	float fingerDownTime = 0.0f;
	
	float firstDeltaTime = 0.5f;
	int maxTouches = 5;
	/// <summary>
	/// Latch mode per wrapped finger id: 0 none, 1 record path points, 2 averaging; sized to match
	/// maxTouches.
	/// </summary>
	int[] latchedTouches = new int[5];
	/// <summary>
	/// An entry stays null until its finger latches in mode 1, which gives it a new list.
	/// </summary>
	ArrayList[] recordedTouches = new ArrayList[5];
	
	ArrayList pathList = new ArrayList();
	
	AverageTouch[] averageTouches = new AverageTouch[5];

	float lastTouchTime;
	public bool logTouches = false;
	
	public GUIText debugText;
	
	public bool keyboardInput = false;
	public bool onlyLatchPicks = false;
	public bool keepAllPaths = false;
 
	// Initialize
	void Start() 
	{
	}
	
	void Awake() {
		// Camera and time keeper are looked up once; every ray and timestamp below needs both to
		// exist in the scene.
		mainCamera = GameObject.Find("Main Camera");
		recordedTouches = new ArrayList[5];
		sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
	}
	
	bool mouseWasDown = false;
	
	public LineRenderer pathRenderer;
	
	private void CreateDrawPath(int fingerId) {
		if (recordedTouches[fingerId].Count > 0) {
			pathRenderer.enabled = true;
			// Vertex 0 is the object's current position, so N recorded points give N+1 vertices,
			// e.g. 3 points draw a 4-vertex line that starts at the object.
			pathRenderer.SetVertexCount (recordedTouches[fingerId].Count+1);
			pathRenderer.SetPosition(0, transform.position);
			for (int i=0;i<recordedTouches[fingerId].Count;++i) {
				pathRenderer.SetPosition (i+1,((RecordedTouch)recordedTouches[fingerId][i]).pos);
			}
		} else {
			pathRenderer.enabled = false;
			pathRenderer.SetVertexCount(0);
		}
	}
	
	private Vector3? FindGround(Vector2 touch) {
		// Only colliders on layer 8 count as ground; the hit is lifted one unit and a miss within
		// 1000 units returns null, so the caller drops the sample.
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
	
	private void AveragePathPoint(Vector2 touch, TouchPhase phase, int finger, Transform t) {
	}
	
	private void AddPathPoint(Vector2 touch, TouchPhase phase, int finger, Transform t) {
		RecordedTouch recTouch = new RecordedTouch();
		Vector3? ground = FindGround(touch);
		if (ground == null) return;
		recTouch.pos = ground.Value;
		// A point is kept if it starts the list or lies more than sqrt(1.5), about 1.22 units,
		// from lastPathPoint; that field is shared by all fingers.
		if (recordedTouches[finger].Count == 0 || (recTouch.pos-lastPathPoint).sqrMagnitude > 1.5f) {
			recTouch.time = sTK.f_time;
			recTouch.finger = finger;
			recTouch.phase = phase;
			recTouch.tapCount = 1;
			recordedTouches[finger].Add (recTouch);
			// Redrawn on every kept point so the line follows the finger while drawing.
			CreateDrawPath(finger);
			lastPathPoint = recTouch.pos;
		}
	}
	
	public string delegateGameObjectFunctionName;
	
	private void FinishPath(int finger) {
		// Stores the list object itself, not a copy.
		pathList.Add(recordedTouches[finger]);
	}
	
	void ProcessTouches() {

		
		int touchCount = 1;
		Touch touch;
		int fingerId = 0;
		TouchPhase phase = TouchPhase.Stationary;
		int tapCount = 1;
		
		// Mouse mode processes one touch with finger id 0 each frame: Began on the first held
		// frame, Moved after that, Ended on release, and Stationary with no button.
		if (keyboardInput) {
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
			if (keyboardInput) {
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
				// e.g. id 7 with 5 slots maps to slot 2.
				fingerId %= maxTouches;
			}

			bool latchedMyPick = false;
			RaycastHit hitForPick = new RaycastHit();
			if (phase == TouchPhase.Began) {
				// With onlyLatchPicks a finger latches only if its start point hits pickerLayer,
				// and keepAllPaths then picks mode 1 over mode 2; otherwise every Began latches
				// mode 1.
				if (onlyLatchPicks) {
					int layerMask = (1 << pickerLayer);
					
					Ray ray = mainCamera.camera.ScreenPointToRay (new Vector3(pos.x, pos.y));
					if (Physics.Raycast(ray, out hitForPick, 1000, layerMask)) {
						latchedMyPick = true;
						if (keepAllPaths) {
							latchedTouches[fingerId] = 1;  // addPath
						} else {
							latchedTouches[fingerId] = 2;  // averagePath
						}
					}
				} else {
					latchedMyPick = true;
					latchedTouches[fingerId] = 1; //addPath
				}
			}
			
			if (latchedMyPick) {
				// newPath makes the next MoveAlongPath aim at the first recorded point.
				newPath = true;  // always latch new path asap on new touch, set targetpos
				fingerDownPos = pos;
				fingerDownTime = sTK.f_time;

				// The window opens on the first latched touch and is not extended, so taps at 0 s
				// and 0.2 s give tapCount 2, while a tap at 0.4 s restarts the count at 1.
				if (tapTimeWindow > 0) {
					this.tapCount++;
				} else {
					this.tapCount = 1;
					tapTimeWindow = tapTimeDelta;
				}
				if (latchedTouches[fingerId] == 1) {
					// A new touch discards the finger's earlier points, and lastFingerId makes
					// FixedUpdate follow this finger.
					recordedTouches[fingerId] = new ArrayList();
					lastFingerId = fingerId;
					AddPathPoint(pos, phase, fingerId, hitForPick.transform);
				} else {
// not using this feature right now!
					averageTouches[fingerId] = new AverageTouch();
					AveragePathPoint(pos, phase, fingerId, hitForPick.transform);
				}
			}
			// Also runs in the same iteration as the Began latch, where it only raises tapCount.
			if (latchedTouches[fingerId] == 1) {
				if (tapCount > this.tapCount) {
					this.tapCount = tapCount;
				}
				if (phase == TouchPhase.Moved) {
					if (latchedTouches[fingerId] == 1) {
						AddPathPoint(pos, phase, fingerId, hitForPick.transform);
					} else {
						AveragePathPoint(pos, phase, fingerId, hitForPick.transform);
					}
				}
				if (phase == TouchPhase.Ended) {
					if (latchedTouches[fingerId] == 1) {
						AddPathPoint(pos, phase, fingerId, hitForPick.transform);
						FinishPath(fingerId);
					} else {
						AveragePathPoint(pos, phase, fingerId, hitForPick.transform);
					}
					// Once unlatched, the finger's later phases are ignored until a new Began.
					latchedTouches[fingerId] = 0;
				}
				
				if (phase == TouchPhase.Canceled) {
					if (latchedTouches[fingerId] == 1) {
						FinishPath(fingerId);
					}
					latchedTouches[fingerId] = 0;
				}
				
			}
			lastTouchTime = sTK.f_time;
			if (logTouches) {
				
				Debug.Log(string.Format("Touch: {0}   ID: {1}   Phase:{2}   Position:{3}   Delta:{4}   @  {5}", i, fingerId, phase, pos, Input.mousePosition, sTK.f_time));
			}
			
		}
		// Taken from the last processed touch; in mouse mode this turns the next held frame from
		// Began into Moved.
		mouseWasDown = phase == TouchPhase.Began || phase == TouchPhase.Moved;
	}


	private void MoveAlongPath(int pathId) {
		// Following starts while still drawing once the path has more than two points, or with any
		// points once the last phase is no longer Began or Moved.
		if ((recordedTouches[pathId].Count > 0 && !mouseWasDown) || (recordedTouches[pathId].Count > 2)) {
			// new dest (taken from recorded positions based on pathId) so retarget position and look dir
			if (newPath) {
				newPath = false;
				targetPos = ((RecordedTouch)recordedTouches[pathId][0]).pos;
				// Direction is fixed for each waypoint, so travel between points is straight at
				// speed units per second.
				targetDir = (targetPos - transform.position).normalized;
			}
			// smooth move and smooth direction to path positions
			rigidbody.MovePosition(rigidbody.position + (targetDir * speed * Time.deltaTime));
			if (targetDir != Vector3.zero) {
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation (targetDir), Time.deltaTime * smooth);
			}
			
			// if our distance stops shortening then we have reached the point, so move to next or queue new path or stop
			float sqrDist = (targetPos - transform.position).sqrMagnitude;
			// Arrival is detected by overshoot: with squared distances 4, 1, 0.25, 0.64 the
			// waypoint is dropped on the fourth step.
			if (sqrDist > lastDist) {
				// remove the waypoint and set to next, if this is the last waypoint stop
				recordedTouches[pathId].RemoveAt(0);
				if (recordedTouches[pathId].Count > 0) {
					targetPos = ((RecordedTouch)recordedTouches[pathId][0]).pos;
				} else {
					targetPos = transform.position; // last waypoint might not exactly collide with target, so just reduce to 0 dist
				}
				// With no points left, targetPos equals the position, so the direction becomes
				// zero and later calls neither move nor rotate.
				targetDir = (targetPos - transform.position).normalized;
				// After the redraw, lastDist is reset high so the first distance to the new
				// waypoint is stored rather than read as overshoot.
				CreateDrawPath(pathId);
				// honored the next path, so ignore dist
                lastDist = 9999999;
			}
			else {
				lastDist = sqrDist;
			}	
		} else {
			// Too few points so far: keep coasting along the last direction.
			rigidbody.MovePosition(rigidbody.position + (targetDir * speed * Time.deltaTime));
			if (targetDir != Vector3.zero) {
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation (targetDir), Time.deltaTime * smooth);
			}
		}
	}

	/// <summary>
	/// Drops the finger's path, aims at pos and hides the line; clearing mouseWasDown lets
	/// MoveAlongPath treat drawing as finished.
	/// </summary>
	private void ResetTarget(int id, Vector3 pos) {
		recordedTouches[id] = new ArrayList();
		targetPos = pos;
		targetDir = (targetPos - transform.position).normalized;
		mouseWasDown = false;
		pathRenderer.enabled = false;
	}
	
	void FixedUpdate() {
		if (!sTK.b_paused) {
			// Stays -1 until the first mode-1 latch.
			if (lastFingerId != -1) {
				MoveAlongPath(lastFingerId);
			}
		}
	}
	
	Vector3 targetPos;
	Vector3 targetDir;
	bool newPath;
	float lastDist = 9999999;
	
	void Update() {
		if (!sTK.b_paused) {
			// The window shrinks before input is read, so this frame's time already counts against
			// a tap.
			tapTimeWindow -= Time.deltaTime;
			ProcessTouches();
		}
	}	
 
}
