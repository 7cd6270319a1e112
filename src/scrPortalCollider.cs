/*
 * Decides what happens to monsters that touch this portal while they are on layer 8. A monster of
 * the portal's colour, or any monster in rainbow mode, is accepted and credited to the game. The
 * first flying, non-autoSuck monster of another colour blocks the portal: it is hidden, smoke
 * starts and the multiplier is reset. Any later such monster is spat back. Update releases a
 * blocking monster after blockLength seconds of game time, and while rainbow mode is ending it
 * makes the sprite flicker.
 */
using UnityEngine;

public class scrPortalCollider : MonoBehaviour {
	
	public AudioSource asMonsterAccepted;
	
	public int colourIndex;
	public string pColour;
	public int multiplier;
	
	public Vector3 spitDir;
	
	protected scrHungryMonsterGM game;
	private scrTimeKeeper sTK;
	
	/// <summary>
	/// -1 while the portal is free; otherwise the colour index of the monster held inside it.
	/// </summary>
	public int blocked;
	protected float blockTicker = 0.0f;
	protected float blockLength = 5.0f;
	
	public GameObject[] portalBlocks;
	public ParticleEmitter blockSmoke;
	protected scrMonsterBehaviour blockMonster;
	protected GameObject blockPortalBlock;
	
	protected SuperSprite sprite;
	
	protected bool rainbow;
	protected float rainbowLength;
	protected float rainbowEnding;

	/// <summary>
	/// Entering rainbow mode frees a blocking monster as accepted and credits the game with that
	/// monster's colour, not the portal's.
	/// </summary>
	public void DoRainbowMode() {
		rainbow = true;
		sprite.PlayAnim(6);
		sprite.defaultAnim = 6;
		
		if(blocked != -1) {
			blockSmoke.emit = false;
			blockMonster.gameObject.SetActiveRecursively(true);
			blockMonster.MonsterAccepted();
			game.MonsterAccepted(blocked);
			sprite.PlayAnim(7 + blocked);
			blocked = -1;
			blockTicker = 0.0f;
		}
	}
	
	public void EndRainbowMode() {
		rainbow = false;
		sprite.defaultAnim = 0;
		sprite.PlayAnim(0);
	}
	
	/// <summary>
	/// Starts the countdown that Update uses for the flicker.
	/// </summary>
	public void EndingRainbowMode(float t) {
		rainbowEnding = t;
	}
	
	/// <summary>
	/// Does the same release as the timeout in Update: the monster reappears and is denied toward
	/// spitDir.
	/// </summary>
	public void Unblock() {
		if(blocked != -1) {
			blocked = -1;
			blockTicker = 0.0f;
			
			blockMonster.gameObject.SetActiveRecursively(true);
			blockMonster.MonsterDenied(spitDir);
			blockSmoke.emit = false;
			sprite.PlayAnim(0);
		}
	}
	
	void Start () {
		sTK = FindObjectOfType( typeof( scrTimeKeeper ) ) as scrTimeKeeper;	
		game = FindObjectOfType( typeof( scrHungryMonsterGM ) ) as scrHungryMonsterGM;
		
		blocked = -1;
		
		sprite = GetComponent("SuperSprite") as SuperSprite;
		rainbowLength = 0.0f;
		rainbowEnding = 0.0f;
		rainbow = false;
	}
	
	void Update () {
		// At game over both the flicker and the block timer freeze.
		if(sTK.b_gameOver)
			return;
		
		if(rainbow) {
			if(rainbowEnding > 1.0f) {
				// Above one second the sprite flips every 0.1 s: at 1.55, 15.5 % 2 is 1.5, giving
				// anim 0; at 1.45 the result is 0.5, giving anim 6.
				if(rainbowEnding * 10 % 2 > 1.0f) {
					sprite.DoAnim(0);
				}
				else {
					sprite.DoAnim(6);
				}
				rainbowEnding -= sTK.f_deltaTime;
			}
			else if(rainbowEnding > 0.0f) {
				// Below one second the flips slow to every 0.2 s. Once the count reaches zero the
				// flicker stops, but rainbow mode stays on until EndRainbowMode.
				if(rainbowEnding * 10 % 4 > 2.0f) {
					sprite.DoAnim(0);
				}
				else {
					sprite.DoAnim(6);
				}
				rainbowEnding -= sTK.f_deltaTime;
			}
		}
		
		if(blocked != -1) {
			blockTicker += sTK.f_deltaTime;
			// The block ends once more than blockLength (5 s by default) of unpaused time has
			// passed.
			if(blockTicker > blockLength) {
				blocked = -1;
				blockTicker = 0.0f;
				
				blockMonster.gameObject.SetActiveRecursively(true);
				blockMonster.MonsterDenied(spitDir);
				blockSmoke.emit = false;
				sprite.PlayAnim(0);
			}
		}
	}
	void OnTriggerStay(Collider other) {
		if(other.gameObject.layer == 8) {
			
			scrMonsterBehaviour mB = other.gameObject.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
			if(mB != null) {
				// Only monsters whose inAir is non-zero are considered at all.
				if(mB.inAir != 0.0f) {
					if(rainbow || (blocked == -1 && mB.colourIndex == colourIndex)) {
						mB.MonsterAccepted();
						if(rainbow) {
							game.MonsterAccepted(mB.colourIndex);
							sprite.PlayAnim(7 + mB.colourIndex);
						}
						else {
							game.MonsterAccepted(colourIndex);
							sprite.PlayAnim(1);
						}
					}
					else if (mB.flying && !mB.autoSuck) {
						if(blocked == -1) {
							mB.MonsterBlock();
							game.ResetMultiplier();
							blocked = mB.colourIndex;
		            		blockMonster = mB;
							// The monster is hidden rather than destroyed, so it can be
							// reactivated later when it is released.
							blockMonster.gameObject.SetActiveRecursively(false);
							blockSmoke.emit = true;
							sprite.PlayAnim(2 + blocked);
						}
		            	else {
							mB.MonsterDenied(spitDir);
							game.ResetMultiplier();
						}
					}
				}
			}
		}
	}
}
