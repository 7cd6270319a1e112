/*
 * Sends touches, or the left mouse button when not on iOS or Android, to scrPathDrawReceiver
 * objects picked when a touch starts. ProcessTouches latches a finger when its Began ray hits a
 * receiver on pickerLayer. It then forwards that finger's Moved and Ended samples through
 * AveragePathPoint until the touch ends or is cancelled. SetFingerID gives the receiver this
 * manager and the slot, so the receiver can release the latch through ClearFingerID. In mouse mode
 * it also tints the scrMonsterBehaviour under the cursor and maps Q/E/D/A and keypad 7/9/6/4 to
 * FlickToCorner.
 */
using UnityEngine;
 
public class scrPathDrawManager : MonoBehaviour 
{

	int tapCount = 0;
	GameObject mainCamera;
	scrTimeKeeper sTK;
	float tapTimeWindow = 0;
	float tapTimeDelta = 0.3f;
	
	int maxTouches = 15;
	/// <summary>
	/// Per-slot latch state: 0 free, 4 forwarding to the receiver stored at the same index in
	/// latchedRecv.
	/// </summary>
	int[] latchedTouches = new int[15];
	scrPathDrawReceiver[] latchedRecv = new scrPathDrawReceiver[15];
	public bool logTouches = false;
	public GUIText debugText;
	public bool keyboardInput = false;

	void Start() {}
	
	void Awake() {
		mainCamera = GameObject.Find("Main Camera");
		sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
		smbHover = null;
		debounce = 0;
	}
	
	/// <summary>
	/// Frees the slot so the next Began on it can latch a new receiver.
	/// </summary>
	public void ClearFingerID(int fid) {
		latchedRecv[fid] = null;
		latchedTouches[fid] = 0;
	}
	
	bool mouseWasDown = false;
	Vector3 lastPathPoint;
	public int pickerLayer;
	
	scrMonsterBehaviour smbHover;
	/// <summary>
	/// Update calls left before another flick key is accepted.
	/// </summary>
	int debounce;

	void ProcessTouches() {

		
		int touchCount = 1;
		Touch touch;
		int fingerId = 0;
		TouchPhase phase = TouchPhase.Stationary;
		int tapCount = 1;
		
		// Mouse emulation is skipped on iPhone and Android, so those platforms always read real
		// touches.
		if (keyboardInput && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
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
			RaycastHit hit = new RaycastHit();
			int layerMask = (1 << pickerLayer);
			Ray ray = mainCamera.camera.ScreenPointToRay (new Vector3(Input.mousePosition.x, Input.mousePosition.y));
			// The monster under the cursor has its sprites, inactive children included, tinted
			// 0.65 grey, and the previous one goes back to 0.5; a miss or a hit without
			// scrMonsterBehaviour clears the hover.
			if (Physics.Raycast(ray, out hit, 1000, layerMask)) {
				scrMonsterBehaviour t = hit.transform.gameObject.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
				if (t) {
					if (smbHover != t) {
						if (smbHover) {
							PackedSprite[] oldSprites = smbHover.gameObject.GetComponentsInChildren<PackedSprite>(true);
							foreach (PackedSprite p in oldSprites) {
								p.renderer.material.color = new Color(0.5f, 0.5f, 0.5f);																	
							}
						}
						smbHover = t;
						PackedSprite[] newSprites = hit.transform.gameObject.GetComponentsInChildren<PackedSprite>(true);
						foreach (PackedSprite p in newSprites) {
							p.renderer.material.color = new Color(0.65f, 0.65f, 0.65f);																
						}
					}
				} else {
					if (smbHover) {
						PackedSprite[] oldSprites = smbHover.gameObject.GetComponentsInChildren<PackedSprite>(true);
						foreach (PackedSprite p in oldSprites) {
							p.renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
						}
						smbHover = null;
					}
				}
			} else if (smbHover) {
				PackedSprite[] oldSprites = smbHover.gameObject.GetComponentsInChildren<PackedSprite>(true);
				foreach (PackedSprite p in oldSprites) {
					p.renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
				}
				smbHover = null;
			}
			// After a flick, 30 Update calls must pass before a key acts again, so a held key
			// repeats at that rate.
			if (debounce > 0) {
				debounce --;
			}
			if (Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Q)) {
				if (debounce == 0 && smbHover) {
					smbHover.FlickToCorner(0);
					debounce = 30;
				}
			}
			if (Input.GetKey(KeyCode.Keypad9) || Input.GetKey(KeyCode.E)) {
				if (debounce == 0 && smbHover) {
					smbHover.FlickToCorner(1);
					debounce = 30;
				}
			}
			if (Input.GetKey(KeyCode.Keypad6) || Input.GetKey(KeyCode.D)) {
				if (debounce == 0 && smbHover) {
					smbHover.FlickToCorner(2);
					debounce = 30;
				}
			}
			if (Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.A)) {
				if (debounce == 0 && smbHover) {
					smbHover.FlickToCorner(3);
					debounce = 30;
				}
			}
		} else {
			touchCount = Input.touchCount;
		}
		
		for (int i = 0; i < touchCount; i++) 
		{
			Vector2 pos;
			
			if (keyboardInput && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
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
				fingerId %= maxTouches;
			}
			bool latchedMyPick = false;
			RaycastHit hitForPick = new RaycastHit();

// 0 = not latched
			if (phase == TouchPhase.Began) {
				
				// A Began on a slot that is still latched logs and pauses the editor through
				// Debug.Break.
				if (latchedTouches[fingerId] != 0) {
					Debug.Log ("oops");
					Debug.Break();
				}
				int layerMask = (1 << pickerLayer);
				Ray ray = mainCamera.camera.ScreenPointToRay (new Vector3(pos.x, pos.y));
				// Only a hit whose object has scrPathDrawReceiver latches the finger.
				if (Physics.Raycast(ray, out hitForPick, 1000, layerMask) &&
					hitForPick.transform.gameObject.GetComponent("scrPathDrawReceiver"))
				{
					latchedMyPick = true;
					latchedTouches[fingerId] = 4; //watchManagedPath
				}
			}
			
			if (latchedMyPick) {
				// Same tap window as elsewhere: a latch within 0.3 s of the first one raises
				// tapCount, and a later latch restarts it at 1.
				if (tapTimeWindow > 0) {
					this.tapCount++;
				} else {
					this.tapCount = 1;
					tapTimeWindow = tapTimeDelta;
				}
				
				if (latchedTouches[fingerId] == 4) { //watchManagedPath
					latchedRecv[fingerId] = hitForPick.transform.gameObject.GetComponent("scrPathDrawReceiver") as scrPathDrawReceiver;
					// The Began sample goes out before SetFingerID, so averaging starts at this
					// point.
					latchedRecv[fingerId].AveragePathPoint(pos, phase, fingerId);
					latchedRecv[fingerId].SetFingerID(this, fingerId);					
				}
			}
			else if (latchedTouches[fingerId] > 0) { // latched to specific manager or object
				if (tapCount > this.tapCount) {
					this.tapCount = tapCount;
				}
				// Stationary updates only the receiver's phase, not its position.
				if (phase == TouchPhase.Stationary) {
					if (latchedRecv[fingerId]) {
						latchedRecv[fingerId].avePhase = phase;
					}
				}
				else if (phase == TouchPhase.Moved) {
					if (latchedRecv[fingerId]) {
						latchedRecv[fingerId].AveragePathPoint(pos, phase, fingerId);
					}
				}
				else if (phase == TouchPhase.Ended) {
					if (latchedRecv[fingerId]) {
						latchedRecv[fingerId].AveragePathPoint(pos, phase, fingerId);
						latchedTouches[fingerId] = 0;  //done
						latchedRecv[fingerId] = null;
					}
				}
				
				else if (phase == TouchPhase.Canceled) {
					// A cancel reports Ended to the receiver without a final sample.
					latchedRecv[fingerId].avePhase = TouchPhase.Ended;
					latchedTouches[fingerId] = 0;  //done
					latchedRecv[fingerId] = null;
				}
				
			}
			
		}
		// Taken from the last processed touch; in mouse mode it decides Began versus Moved on the
		// next held frame.
		mouseWasDown = phase == TouchPhase.Began || phase == TouchPhase.Moved;
	}

	void Update() {
		if (!sTK.b_paused) {
			tapTimeWindow -= Time.deltaTime;
			ProcessTouches();
		}
	}	
}
