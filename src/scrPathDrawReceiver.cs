using UnityEngine;
 
// this script provides a base class for something to receive average touch positions and velocities, and send
//   an indication when a touch is no longer usable for average positions

public class scrPathDrawReceiver : MonoBehaviour {
	
	int tapCount = 0;
	
	GameObject mainCamera;
	scrTimeKeeper sTK;
	float tapTimeDelta = 0.3f;
	
	public int fingerId;
	
	// visible to derived classes, also used by scrPathDrawManager, so can be public
	public Vector3 avePos;
	public Vector3 aveVel;
	public TouchPhase avePhase;
	protected scrPathDrawManager _pdm;
	protected bool needsNewTouch;

	// Initialize
	void Awake() {
		mainCamera = GameObject.Find("Main Camera");
		sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
		_pdm = null;
		InitVars ();
	}
	
	public void InitVars() {
		avePos = Vector3.zero;
		aveVel = Vector3.zero;
		avePhase = TouchPhase.Stationary;
		needsNewTouch = true;
	}
	
	public void SetFingerID(scrPathDrawManager pdm, int fid) {
		_pdm = pdm;
		fingerId = fid;
	}
	
	private void ClearFingerID() {
		_pdm.ClearFingerID(fingerId);
		fingerId = -1;
	}
	
	public void AveragePathPoint(Vector2 touch, TouchPhase phase, int finger) {
		if (phase == TouchPhase.Began) {
		needsNewTouch = false;
		aveVel = Vector3.zero;
		avePos = touch;
		avePhase = phase;			
		}
		else if (!needsNewTouch) {
			Vector3 temp = new Vector3(touch.x, touch.y, 0);
			Vector3 delta = temp - avePos;
			aveVel = Vector3.Lerp(aveVel, delta, sTK.f_deltaTime*10);
			avePos = touch;
			avePhase = phase;
		}
	}
}
