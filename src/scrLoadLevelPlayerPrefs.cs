using UnityEngine;

/**
	Gets level from PlayerPrefs.
**/

public class scrLoadLevelPlayerPrefs : MonoBehaviour
{
	public int 	levelToLoad;
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update() 
	{  
   }
   
   private void DoBtnPress()
   {
   		Application.LoadLevel(PlayerPrefs.GetInt("LevelToLoad", 2));
   }
}
