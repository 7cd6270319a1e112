using UnityEngine;

/**
	Triggers a list of panel controls one after another with delays.
**/

public class scrPanelControlSequencer : MonoBehaviour
{
	public scrPanelControl[]	panelControls;
	public float[]				delays;
	
	public bool					autoStart;
	
	protected scrTimeKeeper 	sTK;

	protected float				ticker;
	protected int				progress;
	
	// Use this for initialization
	void Start ()
	{
		sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
		if (autoStart)
			ticker = 0.001f;
	}
	
	public void TriggerSequence()
	{
		if (ticker == 0)
			ticker = sTK.f_deltaTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (ticker > 0)
		{
			if (progress >= delays.Length)
			{
				ticker = 0;
				progress = 0;
			}
			else if (ticker > delays[progress])
			{
				panelControls[progress].DoPanelControl();
				++progress;
				ticker = 0.001f;
			}
			else
				ticker += sTK.f_deltaTime;
		}
	}
}
