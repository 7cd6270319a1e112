/*
 * Counts the displayed score up toward the last value given to SetScore and shows it with comma
 * separators.
 */
using UnityEngine;

public class scrScoreScroller : MonoBehaviour {
	
	public SpriteText lblScore;
	
	protected float scoreTarget;
	protected float scoreCurrent;
	
	public float incrementSpeed = 5.0f;

	// Use this for initialization
	void Start () {
		scoreTarget = 0;
		scoreCurrent = 0;
	}
	
	// Update is called once per frame
	void Update () {	
		// Eases a fraction of the way each frame, about 0.08 at 60 fps with a speed of 5;
		// CeilToInt lets a rising count reach its target.
		scoreCurrent = Mathf.SmoothStep(scoreCurrent, scoreTarget, Time.deltaTime*incrementSpeed);
		lblScore.Text = FormatScore(Mathf.CeilToInt(scoreCurrent));
	}
	
	public void SetScore(int score) {
		scoreTarget = score;
	}
	
	/// <summary>
	/// Splits the number into groups of three from the right and zero-pads the inner groups, so
	/// 1002003 becomes "1,002,003"; a negative number returns an empty string.
	/// </summary>
	string FormatScore(int score) {
		if(score == 0) {
			return "0";
		}
		
		string rScore = string.Empty;
		while (score > 0) {
			int n = score % 1000;
			if(score < 1000) {
				rScore = n + rScore;
			}
			else if (n < 10) {
				rScore = ",00" + n + rScore;
			}
			else if (n < 100) {
				rScore = ",0" + n + rScore;
			}
			else {
				rScore = "," + n + rScore;
			}
			score /= 1000;
		}
		return rScore;
	}
}
