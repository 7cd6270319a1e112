using UnityEngine;

/**
	The ice cream the monsters walk to: a monster on the ground that reaches it takes it.
**/

public class scrIcecreamCollider : MonoBehaviour
{
	protected scrHungryMonsterGM game;
	
	void Start ()
	{
		game = FindObjectOfType(typeof(scrHungryMonsterGM)) as scrHungryMonsterGM;
	}
	
	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == 8)
		{
			scrMonsterBehaviour mB = other.gameObject.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
			if (mB != null && mB.inAir == 0 && mB.alive && !mB.running)
			{
				mB.MonsterGotIcecream();
				game.MonsterGotIcecream();
			}
		}
	}
}
