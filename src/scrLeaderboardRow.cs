/*
 * One leaderboard row: score, wave, icecream count and name, where each property setter updates
 * its label or icon renderers at once. The row loads, saves or resets these values under
 * PlayerPrefs keys formed from a prefix the leaderboard passes in. Type 1 rows use the icecream
 * icons and hide the wave label, while type 0 rows show the wave and hide the icons.
 */
using System.Text;

using UnityEngine;

public class scrLeaderboardRow : MonoBehaviour
{
	
// fields for setup

	public SpriteText lblRank;
	public SpriteText lblScore;
	public SpriteText lblWave;
	public SpriteText lblName;
	public GameObject[] objIcecreams;
	
// internals

	public bool bEditing;

/*
	Instance
*/
	
	private void Start()
	{
		bEditing = false;
	}
	
	private void Update()
	{
		
	}
	
// colour property
	
	private Color _hColour;
	
	public Color Colour
	{
		get { return _hColour; }
		set {
			
			_hColour = value;
			
			lblRank.color = value;
			lblRank.Text = lblRank.Text;
			lblScore.color = value;
			lblWave.color = value;
			lblName.color = value;
			
		}
	}
	
// label properties
	
	public void LoadData(string rowString, int t)
	{
		// Missing keys fall back to a score of 0, the name "AAA" and wave 0.
		Score = PlayerPrefs.GetInt(rowString + ".score", 0);
		Name = PlayerPrefs.GetString(rowString + ".name", "AAA");
		Wave = PlayerPrefs.GetInt(rowString + ".wave", 0);
		
		if ( t == 1 )
		{
			lblWave.Hide(true);
			Icecreams = PlayerPrefs.GetInt(rowString + ".icecreams", 0);
		}
		
		if ( t == 0 )
		{
			lblWave.Hide(false);
			// Type 0 turns the icon renderers off directly and leaves the icecreams field
			// unchanged.
			objIcecreams[2].renderer.enabled = false;
			objIcecreams[1].renderer.enabled = false;
			objIcecreams[0].renderer.enabled = false;
		}
	}
	
	public void SaveData(string rowString, int t)
	{
		PlayerPrefs.SetInt(rowString + ".score", Score);
		PlayerPrefs.SetString(rowString + ".name", Name);
		PlayerPrefs.SetInt(rowString + ".wave", Wave);
		
		// The icecreams key is only written for type 1 boards.
		if ( t == 1 )
			PlayerPrefs.SetInt(rowString + ".icecreams", Icecreams);
	}
	
	public void ResetData(string rowString, int t)
	{
		Score = 0;
		Name = "AAA";
		Wave = 0;
		
		if ( t == 1 )
			Icecreams = 0;
		
		// Reset values are written to storage immediately.
		SaveData(rowString, t);
	}

    public void SetTypeData(int d, int t)
    {
        if (t == 0)
        {
            Wave = d;
        }

        if (t == 1)
        {
            Icecreams = d;
        }
    }
	
	private int score;
	public int Score
	{
		get { return score; }
		set {
			score = value;
			lblScore.Text = FormatScore(score);
		}
	}
	
	private int wave;
	public int Wave
	{
		get { return wave; }
		set {
			wave = value;
			lblWave.Text = ("wave "+wave);
		}
	}
	
	private int icecreams;
	public int Icecreams
	{
		get { return icecreams; }
		set {
			icecreams = value;
			
			// Capped at three to match the three icons; e.g. 5 becomes 3 with all icons on, and 2
			// shows the first two.
			if ( icecreams > 3 ) icecreams = 3;
			
			objIcecreams[2].renderer.enabled = (icecreams == 3);
			objIcecreams[1].renderer.enabled = (icecreams > 1);
			objIcecreams[0].renderer.enabled = (icecreams > 0);
		}
	}
	
	public string Name
	{
		// No backing field; the label text itself holds the name.
		get { return lblName.Text; }
		set {
			lblName.Text = value;
		}
	}
	
// a string formatting method, used to make the high scores comma delimited
	
	private string FormatScore(int score)
	{
		// Same comma grouping as the leaderboard's FormatScore; e.g. 42000 gives "42,000".
		if ( score == 0 )
			return "0";
		
		string s = string.Empty;
		
		while ( score > 0 )
		{
			int seg = score % 1000;
			
			if ( score < 1000 )
			{
				s = seg + s;	
			}
			else
			{
				if ( seg < 10 )
				{
					s = ",00" + seg + s;
				}
				else
				{
					if ( seg < 100 )
					{
						s = ",0" + seg + s;
					}
					else
					{
						s = "," + seg + s;
					}
				}
			}
			
			score /= 1000;
		}
		
		return s;
	}
	
}
