/*
 * Runs a chain of panel transitions on press. It dismisses one set of panel managers, brings
 * another set in with matching panels, presses each child control in turn, and on iPhone toggles
 * the activity spinner.
 */
using UnityEngine;

[System.Serializable]
public class btnPanelControl : MonoBehaviour {
	
	public UIPanelManager[] dismiss;
	/// <summary>
	/// Paired by index with panels. panels needs at least as many entries as bringin.
	/// </summary>
	public UIPanelManager[] bringin;
	public UIPanel[] panels;
	public btnPanelControl[] children;
	public bool showSpinner;
	public bool hideSpinner;
	
	public virtual void BtnPress() {
		
		var ctr = 0;

		foreach (UIPanelManager o in dismiss) {
			o.Dismiss();
		}
		
		foreach (UIPanelManager o in bringin) {
			o.BringIn(panels[ctr]);
			ctr++;
		}
		
		foreach (btnPanelControl c in children) {
			c.BtnPress();
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (showSpinner) {
				EtceteraBinding.showActivityView();
			}
			// When both flags are set, the spinner is shown and then hidden again in the same
			// press.
			if (hideSpinner) {
				EtceteraBinding.hideActivityView();
			}
		}
	}
}
