/*
 * Each unpaused frame, the bonus follows its receiver's averaged touch point, converted to world
 * space at the bonus's own depth. When that touch ends, it triggers its effect and deactivates
 * itself and its children. SpawnBonus moves it to a spawn point and resets the receiver for the
 * next drag.
 */
using UnityEngine;

/**
	A bonus dropped by the game: picked and dragged through its scrPathDrawReceiver,
	it gives its bonus when released. bonusType follows scrHungryMonsterGM's numbering.
**/

public class scrDraggableBonusBehaviour : MonoBehaviour
{
	public scrPathDrawReceiver pdr;
	public int bonusType;
	public int points = 500;
	
	protected Camera mainCamera;
	protected scrTimeKeeper sTK;
	protected scrHungryMonsterGM game;
	
	void Start ()
	{
		mainCamera = GameObject.Find("Main Camera").camera;
		sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
		game = FindObjectOfType(typeof(scrHungryMonsterGM)) as scrHungryMonsterGM;
	}
	
	public void SpawnBonus(GameObject spawn)
	{
		transform.position = spawn.transform.position;
		pdr.InitVars();
	}
	
	void Update ()
	{
		if (sTK.b_paused)
			return;
		
		if (pdr.avePhase == TouchPhase.Began || pdr.avePhase == TouchPhase.Moved)
		{
			Vector3 dragPoint = mainCamera.ScreenToWorldPoint(new Vector3(pdr.avePos.x, pdr.avePos.y, 0));
			dragPoint.z = transform.position.z;
			transform.position = dragPoint;
		}
		else if (pdr.avePhase == TouchPhase.Ended)
		{
			// Clearing the Ended phase keeps a later Update from giving the bonus a second time.
			pdr.avePhase = TouchPhase.Stationary;
			GiveBonus();
			gameObject.SetActiveRecursively(false);
		}
	}
	
	private void GiveBonus()
	{
		// Types with no method here, namely 0, 3, 4, 6 and 7, give points instead, 500 by default.
		if (bonusType == 1)
			game.DoBonusMusic();
		else if (bonusType == 2)
			game.DoBonusGhost();
		else if (bonusType == 5)
			game.DoBonusRainbow();
		else if (bonusType == 8)
			game.DoBonusAnvil();
		else if (bonusType == 9)
			game.DoBonusVacuum();
		else
			game.AddPoints(points, 0);
	}
}
