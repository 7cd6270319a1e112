using UnityEngine;

/**
	Simple level loader.
**/

public class scrLoadLevel : MonoBehaviour
{
	public int levelToLoad;
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update() 
	{  
   }
   
   private void DoBtnPress()
   {
   		Application.LoadLevel(levelToLoad);
   }
}
