/*
 * Waits a set number of frames and then runs one panel bring-in and one press of each child
 * control.
 */
using UnityEngine;

[System.Serializable]
public class startUpAnimate : MonoBehaviour {
	public UIPanelManager[] bringin;
	public UIPanel[] panels;
	public btnPanelControl[] children;
	public int begun;
	
	public startUpAnimate () {
		// Frame countdown. From 100, the action fires on the 101st Update.
		begun = 100;	
	}
	
	public virtual void Start () {
	
	}
	
	public virtual void Update () {
		if (begun == 0) {
			int ctr;
			
			ctr = 0;
			
			foreach (UIPanelManager o in bringin) {
				o.BringIn(panels[ctr]);
				ctr++;
			}
		
			foreach (btnPanelControl c in children) {
				c.BtnPress();
			}
			// Drops the count to -1, so neither branch runs again.
			begun--;	
		} else if (begun > 0) {
			begun--;
		}
	}
}
