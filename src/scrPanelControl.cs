/*
 * Swaps UI panels in one call. It dismisses each manager in dismiss, brings in the matching panel
 * for each manager in bringin, runs the child controls recursively, and on iPhone shows or hides
 * the activity spinner.
 */
using UnityEngine;

/**
	Controls all of the indirect panels.
**/

public class scrPanelControl : MonoBehaviour
{
	public UIPanelManager[] dismiss;
	public UIPanelManager[] bringin;
	
	public UIPanel[] panels;
	
	public scrPanelControl[] children;
	
	public bool	showSpinner;
	public bool	hideSpinner;

	
	public void DoPanelControl()
	{
		foreach(UIPanelManager d in dismiss)
			d.Dismiss();
		int i = 0;
		foreach(UIPanelManager b in bringin)
		{
			// Managers and panels are paired by index, so panels needs at least as many entries as
			// bringin.
			b.BringIn(panels[i]);
			++i;
		}
		
		foreach(scrPanelControl c in children)
				c.DoPanelControl();
				
		if (Application.platform == RuntimePlatform.IPhonePlayer && showSpinner)
		{
			EtceteraBinding.showActivityView();        
       	}
		if (Application.platform == RuntimePlatform.IPhonePlayer && hideSpinner)
		{
			EtceteraBinding.hideActivityView();        
       	}
		
	}
}
