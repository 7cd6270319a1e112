using UnityEngine;

/**
	Simple level loader.
**/

public class scrLoadLevelAuto : MonoBehaviour
{
	public int levelToLoad;
	protected bool 	loaded;
	
	void Start ()
	{
		loaded = false;
	}
	
	// Update is called once per frame
	void Update() 
	{  
		if (!loaded)
		{
   		Application.LoadLevel(levelToLoad);
   		loaded = true;
   	}
   }
   
   private void DoBtnPress()
   {
   		Application.LoadLevel(levelToLoad);
   }
}
