/*
 * Waits begun seconds of real time, optionally shows or hides the iPhone spinner, brings in each
 * panel through the manager at the same index, triggers every child panel control, and then
 * destroys itself. The panels array must be at least as long as bringin.
 */
using UnityEngine;

public class scrStartupAnimator : MonoBehaviour {
	
	public UIPanelManager[] bringin;
	public UIPanel[] panels;
	public scrPanelControl[] children;
	
	public bool showSpinner;
	public bool hideSpinner;
	public float begun = 3.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(begun <= 0.0f) {
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				if(showSpinner) {
					EtceteraBinding.showActivityView();
				}
				if(hideSpinner) {
					EtceteraBinding.hideActivityView();
				}
			}
			int i = 0;
			foreach(UIPanelManager m in bringin) {
				m.BringIn(panels[i]);
				i++;
			}
			
			foreach(scrPanelControl c in children) {
				c.DoPanelControl();
			}
			
			Destroy(this.gameObject);
		}
		else if(begun > 0) {
			begun -= Time.deltaTime;
		}
	}
}
