/*
 * Makes a text label float upward, fade out, and then delete itself, all timed on game time so
 * that it freezes while the game is paused.
 */
using UnityEngine;

public class scrSpriteTextFloater : MonoBehaviour {
	
	public float displayLength = 1.0f;
	public float displayPad = 0.5f;
	
	public Color textColour = Color.white;
	
	protected float ticker;
	protected bool alive;
	
	protected SpriteText sprite;
	
	public float fadeSpeed = 1.0f;
	private scrTimeKeeper sTK;
	
	void Start () {
		ticker = 0.0f;
		alive = true;
		
		sprite = GetComponent("SpriteText") as SpriteText;
		sprite.color = textColour;
		sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
	}
	
	// Update is called once per frame
	void Update () {
		if(alive) {
			ticker += sTK.f_deltaTime;
			sprite.transform.Translate(0, fadeSpeed * sTK.f_deltaTime, 0);
			if(ticker > displayPad) {
				Color newColour = sprite.renderer.material.color;
				// Alpha falls linearly from displayPad to displayLength: with 0.5 and 1.0, a
				// ticker of 0.75 gives an alpha of 0.5.
				newColour.a = 1.0f - (ticker - displayPad) / (displayLength - displayPad);
				sprite.renderer.material.color = newColour;
			}
			// The text object is deactivated, the sprite is deleted and this object is destroyed.
			if(ticker > displayLength) {
				sprite.gameObject.active = false;
				sprite.Delete();
				Destroy(this.gameObject);
			}
		}
	}
}
