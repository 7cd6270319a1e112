/*
 * Runs the end-of-game leaderboard for one level and board type. BeginBoard(int,int) stores the
 * level and board type and starts the game-over sequence. The parameterless BeginBoard then loads
 * the stored rows, fills the score and stats panels, and records level completion in PlayerPrefs.
 * If the score ranks in the top ten, name editing starts, DoContinue inserts and saves the entry,
 * and Update blinks that row. levelBase and typeBase are shared state that the load, reset, rank
 * and completion code reads, so they must be set before those run.
 */
using System;
using System.Text;

using UnityEngine;

public class scrLeaderboard : MonoBehaviour
{

// display widgets

	public scrLeaderboardRow[] rows;
	public SpriteText levelName;
	
// background darkening

	public GameObject[] changeColours;

// the name edittext

	public UITextField edtName;

// panels and panel managers for doing everything in the leaderboard prefab

	public UIPanelManager epmTitle;
	public UIPanel pnlTitle;
	
	public UIPanelManager epmWindow;
	public UIPanel pnlBoard;
	public UIPanel pnlScore;
	public UIPanel pnlStats;
	
	public UIPanelManager epmButtons;
	public UIPanel pnlButtons;

	public UIPanelManager epmButtons2;
	public UIPanel pnlButtons2;

// highlight colours
	
	public Color scoreHighlight, levelHighlight;
	
// internal
	
	protected int levelBase;
	
	/// <summary>
	/// Board type: 0 is the arcade layout (waves and rainbows) and 1 is the adventure layout (lives
	/// shown as icecreams); levelBase is the level number used in PlayerPrefs keys.
	/// </summary>
	protected int typeBase;

 
	protected bool bEditing;
	
// stats screen
	
	public SpriteText maxMultiplier, blown;
	public SpriteText squashed, scared, tranced;
	public SpriteText blueM, pinkM, purpleM, orangeM, totalM;
	public SpriteText singleR, doubleR, tripleR, quadR;
	public SpriteText flickHighscore;
	public SpriteText[] globalStats;
	public int i_maxMultiplier, i_flickHighscore;
	public int[] i_bonusCount = new int[4];
	public int[] i_bonusMax = new int[4];
	/// <summary>
	/// Index order here is pink, purple, blue, orange, as the stats strings below read it; the
	/// bonus and rainbow arrays likewise keep a fixed slot per kind.
	/// </summary>
	public int[] i_monsterCount = new int[4];
	public int[] i_rainbowCount = new int[4];

// score screen

	public int i_wave;
	public int i_score;
	public int i_lives;
	public SpriteText go_score;
	public SpriteText go_rb01, go_rb02, go_rb03, go_rb04, go_wave;
	public SpriteText go_rank;
	public SpriteText[] st_highscore;
	public PackedSprite[] ps_highscore;
	public PackedSprite[] go_lives;
	public PackedSprite[] go_rainbows;

// button on the score and stat screens

	public UIStateToggleBtn toggleStats;
	
// sequencers to make sure the menu music plays
	
	public scrPanelControlSequencer pcsGameOverSequence;
	
	public scrPanelControlSequencer pcsGameOverSequenceOut;

// reference to the music sequencer

	private scrAudioSequencer sMusic;
		
/*
	Instance functions
*/
	
// setup everything
//
	protected int newHighscore = -1;
	
	private void Start()
	{
		// newHighscore holds the rank from CheckScore; only 1 to 10 counts as a top-ten place, and
		// -1 means no board has been scored yet.
		newHighscore = -1;
		bEditing = false;
		
		// May stay null if no audio sequencer is in the scene; BeginBoard checks before using it.
		sMusic = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;

		foreach (GameObject g in changeColours)
		{
			g.renderer.material.color = levelHighlight;
		}
		
	}
	
	private void Update()
	{
		// Blinking starts only after editing ends, that is once DoContinue has inserted the score,
		// and newHighscore-1 turns the 1-based rank into a row index.
		if ( !bEditing && newHighscore > 0 && newHighscore < 11 )
		{
			// Time.time*10 mod 6 gives a 0.6 second cycle, with the row hidden for the half above
			// 3; e.g. at 1.25s, 12.5 mod 6 = 0.5, so the row shows.
			if ( Time.time * 10 % 6 > 3 )
			{
				rows[newHighscore-1].gameObject.SetActiveRecursively(false);
			}
			else
			{
				rows[newHighscore-1].gameObject.SetActiveRecursively(true);
			}
			
		}
	}
	
// update all the text elements with their appropriate variables
	
	public void UpdateStatStrings()
	{			
	// update all the texts
	
		maxMultiplier.Text = "x" + i_maxMultiplier;
		
		// Per-run values show as count/max, beside the lifetime totals written below.
		blown.Text = "" + i_bonusCount[0] + "/" + i_bonusMax[0];
		squashed.Text = "" + i_bonusCount[1] + "/" + i_bonusMax[1];
		scared.Text = "" + i_bonusCount[2] + "/" + i_bonusMax[2];
		tranced.Text = "" + i_bonusCount[3] + "/" + i_bonusMax[3];
		
		blueM.Text = "" + i_monsterCount[2];
		pinkM.Text = "" + i_monsterCount[0];
		purpleM.Text = "" + i_monsterCount[1];
		orangeM.Text = "" + i_monsterCount[3];
		totalM.Text = "" + (i_monsterCount[0] + i_monsterCount[1] + i_monsterCount[2] + i_monsterCount[3]);
		
		singleR.Text = "" + i_rainbowCount[0];
		doubleR.Text = "" + i_rainbowCount[1];
		tripleR.Text = "" + i_rainbowCount[2];
		quadR.Text = "" + i_rainbowCount[3];
		
		flickHighscore.Text = "" + i_flickHighscore;						

		// Lifetime stats are stored under each label's GameObject name, so renaming a label object
		// changes which stored value it reads and writes.
		globalStats[0].Text = "x" + PlayerPrefs.GetInt(maxMultiplier.name, 0);
		
		globalStats[1].Text = "" + PlayerPrefs.GetInt(blown.name, 0) + "/" + PlayerPrefs.GetInt(blown.name+".max", 0);
		globalStats[2].Text = "" + PlayerPrefs.GetInt(squashed.name, 0) + "/" + PlayerPrefs.GetInt(squashed.name+".max", 0);
		globalStats[3].Text = "" + PlayerPrefs.GetInt(scared.name, 0) + "/" + PlayerPrefs.GetInt(scared.name+".max", 0);
		globalStats[4].Text = "" + PlayerPrefs.GetInt(tranced.name, 0) + "/" + PlayerPrefs.GetInt(tranced.name+".max", 0);
		
		globalStats[5].Text = "" + PlayerPrefs.GetInt(blueM.name, 0);
		globalStats[6].Text = "" + PlayerPrefs.GetInt(pinkM.name, 0);
		globalStats[7].Text = "" + PlayerPrefs.GetInt(purpleM.name, 0);
		globalStats[8].Text = "" + PlayerPrefs.GetInt(orangeM.name, 0);
		globalStats[9].Text = "" + PlayerPrefs.GetInt(totalM.name, 0);
		
		globalStats[10].Text = "" + PlayerPrefs.GetInt(singleR.name, 0);
		globalStats[11].Text = "" + PlayerPrefs.GetInt(doubleR.name, 0);
		globalStats[12].Text = "" + PlayerPrefs.GetInt(tripleR.name, 0);
		globalStats[13].Text = "" + PlayerPrefs.GetInt(quadR.name, 0);
		
		// UpdateSavedStats runs after the global texts are set, so those texts show totals from
		// before this run; each call adds this run's counts again.
		globalStats[14].Text = "" + PlayerPrefs.GetInt(flickHighscore.name, 0);
		
// save all the stats		
		UpdateSavedStats();
		
	}
	
	private void ResetSavedStats()
	{
		PlayerPrefs.SetInt(maxMultiplier.name, 0);
		
		PlayerPrefs.SetInt(blown.name+".max", 0);
		PlayerPrefs.SetInt(blown.name, 0);
		
		PlayerPrefs.SetInt(squashed.name+".max", 0);
		PlayerPrefs.SetInt(squashed.name, 0);
		
		PlayerPrefs.SetInt(scared.name+".max", 0);
		PlayerPrefs.SetInt(scared.name, 0);
		
		PlayerPrefs.SetInt(tranced.name+".max", 0);
		PlayerPrefs.SetInt(tranced.name, 0);
		
		PlayerPrefs.SetInt(blueM.name, 0);
		PlayerPrefs.SetInt(pinkM.name, 0);
		PlayerPrefs.SetInt(purpleM.name, 0);
		PlayerPrefs.SetInt(orangeM.name, 0);
		PlayerPrefs.SetInt(totalM.name, 0);
		
		PlayerPrefs.SetInt(singleR.name, 0);
		PlayerPrefs.SetInt(doubleR.name, 0);
		PlayerPrefs.SetInt(tripleR.name, 0);
		PlayerPrefs.SetInt(quadR.name, 0);
		
		PlayerPrefs.SetInt(flickHighscore.name, 0);
		
		// ResetScoresForLevel reads levelBase and typeBase rather than parameters, so the loop
		// sets them for levels 1 to 3 and both board types; they are left at 3 and 1 afterwards.
		for ( int i = 1; i < 4; i++ )
		{
			levelBase = i;
			for ( int j = 0; j < 2; j++ )
			{
				typeBase = j;
				
				ResetScoresForLevel();
			}
		}
		
	}
	
// save all the statistics accrued to PlayerPrefs
	
	private void UpdateSavedStats()
	{
		
		// Max and highscore keys keep the larger of stored and run values, while count keys
		// accumulate; e.g. stored 5 blown plus 3 this run saves 8.
		PlayerPrefs.SetInt(maxMultiplier.name, Mathf.Max(PlayerPrefs.GetInt(maxMultiplier.name, 0), i_maxMultiplier));
		
		PlayerPrefs.SetInt(blown.name+".max", Mathf.Max(PlayerPrefs.GetInt(blown.name+".max", 0), i_bonusMax[0]));
		PlayerPrefs.SetInt(blown.name, PlayerPrefs.GetInt(blown.name, 0) + i_bonusCount[0]);
		
		PlayerPrefs.SetInt(squashed.name+".max", Mathf.Max(PlayerPrefs.GetInt(squashed.name+".max", 0), i_bonusMax[1]));
		PlayerPrefs.SetInt(squashed.name, PlayerPrefs.GetInt(squashed.name, 0) + i_bonusCount[1]);
		
		PlayerPrefs.SetInt(scared.name+".max", Mathf.Max(PlayerPrefs.GetInt(scared.name+".max", 0), i_bonusMax[2]));
		PlayerPrefs.SetInt(scared.name, PlayerPrefs.GetInt(scared.name, 0) + i_bonusCount[2]);
		
		PlayerPrefs.SetInt(tranced.name+".max", Mathf.Max(PlayerPrefs.GetInt(tranced.name+".max", 0), i_bonusMax[3]));
		PlayerPrefs.SetInt(tranced.name, PlayerPrefs.GetInt(tranced.name, 0) + i_bonusCount[3]);
		
		PlayerPrefs.SetInt(blueM.name, PlayerPrefs.GetInt(blueM.name, 0) + i_monsterCount[2]);
		PlayerPrefs.SetInt(pinkM.name, PlayerPrefs.GetInt(pinkM.name, 0) + i_monsterCount[0]);
		PlayerPrefs.SetInt(purpleM.name, PlayerPrefs.GetInt(purpleM.name, 0) + i_monsterCount[1]);
		PlayerPrefs.SetInt(orangeM.name, PlayerPrefs.GetInt(orangeM.name, 0) + i_monsterCount[3]);
		PlayerPrefs.SetInt(totalM.name, PlayerPrefs.GetInt(totalM.name, 0) + (i_monsterCount[0] + i_monsterCount[1] + i_monsterCount[2] + i_monsterCount[3]));
		
		PlayerPrefs.SetInt(singleR.name, PlayerPrefs.GetInt(singleR.name, 0) + i_rainbowCount[0]);
		PlayerPrefs.SetInt(doubleR.name, PlayerPrefs.GetInt(doubleR.name, 0) + i_rainbowCount[1]);
		PlayerPrefs.SetInt(tripleR.name, PlayerPrefs.GetInt(tripleR.name, 0) + i_rainbowCount[2]);
		PlayerPrefs.SetInt(quadR.name, PlayerPrefs.GetInt(quadR.name, 0) + i_rainbowCount[3]);
		
		PlayerPrefs.SetInt(flickHighscore.name, Mathf.Max(PlayerPrefs.GetInt(flickHighscore.name, 0), i_flickHighscore));
		
	}
	
// update the gameover screen the the data supplied
	
	private void UpdateGameOverScore()
	{
		// The score is formatted with comma groups by FormatScore below.
		go_score.Text = FormatScore(i_score);
		
		// Arcade shows the count of each rainbow size and the wave, and hides the life icons.
		if ( typeBase == 0 )
		{
	// arcade version
			go_rb01.Text = "x"+i_rainbowCount[0];
			go_rb02.Text = "x"+i_rainbowCount[1];
			go_rb03.Text = "x"+i_rainbowCount[2];
			go_rb04.Text = "x"+i_rainbowCount[3];
			
			go_wave.Hide(false);
			go_lives[0].Hide(true);
			go_lives[1].Hide(true);
			go_lives[2].Hide(true);
			
			go_wave.Text = "Wave "+i_wave;
		}
		
		// Adventure hides the rainbow widgets and shows one icon per life up to three; e.g.
		// i_lives 2 shows the first two icons.
		if ( typeBase == 1 )
		{
	// adventure version
			go_rb01.Text = string.Empty;
			go_rb02.Text = string.Empty;
			go_rb03.Text = string.Empty;
			go_rb04.Text = string.Empty;
			
			foreach ( PackedSprite p in go_rainbows )
			{
				p.Hide(true);
			}
			
			go_wave.Hide(true);
			go_lives[0].Hide(i_lives < 1);
			go_lives[1].Hide(i_lives < 2);
			go_lives[2].Hide(i_lives < 3);
			
		}
		
		// CheckScore ranks against the rows already loaded, so LoadScoresForLevel has to run
		// before this method.
		newHighscore = CheckScore();
		
		if ( newHighscore > 0 && newHighscore < 11 )
		{
			
			go_rank.Text = (newHighscore) + ".";
			// The name field is prefilled with the last name entered, or "AAA" if none was ever
			// saved.
			edtName.Text = PlayerPrefs.GetString("lastHighscoreName", "AAA");
			
			bEditing = true;
			
		}
		else
		{
	
			// Outside the top ten, the rank, highscore widgets and name field are hidden, and
			// bEditing stays false so DoContinue inserts nothing.
			go_rank.Hide(true);
			foreach ( SpriteText s in st_highscore )
			{
				s.Hide(true);
			}
			foreach ( PackedSprite p in ps_highscore )
			{
				p.Hide(true);
			}
			edtName.Hide(true);
			
		}
	}
	
// user has pressed the continue button
	
	public void DoContinue()
	{
		// Clearing bEditing after the insert means a second press cannot insert the same score
		// twice.
		if ( bEditing )
		{
			InsertScore();
			bEditing = false;
		}
		
	// bring in the continue buttons on the board panel
		
		epmButtons.BringIn(pnlButtons);
		epmButtons2.BringIn(pnlButtons2);
		
	// reveal the board panel
	
		epmWindow.BringIn(pnlBoard);
		
	}
	
// has been instantiated as a prefab instance, make the necessary updates

	public void BeginBoard(int levelIndex, int boardType)
	{
		
		// These values stay in place until the parameterless BeginBoard runs, and it uses them for
		// loading, ranking and completion keys.
		levelBase = levelIndex;
		typeBase = boardType;
		
	// setup the sequences
			
		pcsGameOverSequence.TriggerSequence();
		
	}

// animate the panels in/out
	
	public void BeginBoard()
	{
		
	// play some music
		
		if ( sMusic != null )
		{
			sMusic.PlayThemeMusic();
		}
		
		// Steps below keep their order: rows load before UpdateGameOverScore ranks the score, and
		// UpdateStatStrings saves this run's stats once.
		pcsGameOverSequenceOut.TriggerSequence();
		
	// reveal the title panel
		
		epmTitle.BringIn(pnlTitle);
		
	// load the leaderboard data
	
		LoadScoresForLevel(levelBase, typeBase);

	// update the gameover screen
	
		UpdateGameOverScore();
		
	// update the stat strings
	
		UpdateStatStrings();
		
	// reveal the score panel
	
		ShowScore();
		
	/*
		
		Update the completion state for this level
		
	*/
		
		string s = "gold.";
		
		// The completion key pads the level to two digits; e.g. level 3 gives "gold.03" and level
		// 12 gives "gold.12".
		if ( levelBase < 10 )
			s += "0";
			
		s = s + "" + levelBase;
		
		// Adventure keeps the best lives count ever reached on this level.
		if ( typeBase == 1 && PlayerPrefs.GetInt(s + ".icecream", 0) < i_lives )
		{
			PlayerPrefs.SetInt(s + ".icecream", i_lives);
		}
		
		if ( typeBase == 0 )
		{
			
			// Arcade ORs in one bit per rainbow size used at least once, adding to bits from
			// earlier runs; e.g. counts {2,0,1,0} set 1|4 = 5, and 15 means all four sizes.
			int bits = PlayerPrefs.GetInt(s + ".monster", 0);
			
			if ( i_rainbowCount[0] > 0 )
			{
				bits |= 1;
			}
			
			if ( i_rainbowCount[1] > 0 )
			{
				bits |= (1<<1);
			}
			
			if ( i_rainbowCount[2] > 0 )
			{
				bits |= (1<<2);
			}
			
			if ( i_rainbowCount[3] > 0 )
			{
				bits |= (1<<3);
			}
			
			PlayerPrefs.SetInt(s + ".monster", bits);
			
		}
		
	}
	
// panel manager for the main window

	public void NextPanel()
	{
		epmWindow.MoveForward();
	}
	
	public void PrevPanel()
	{
		epmWindow.MoveBack();
	}
	
// button for toggling between the score and the stats
	
	public void ToggleScoreStats()
	{
		// State 0 leads to the stats panel and any other state to the board panel.
		if ( toggleStats.StateNum == 0 )
		{
			ShowStats();
		}
		else
		{
			ShowBoard();
		}
	}
		
// show functions
	
	public void ShowScore()
	{
		// Panels are only brought in when not already current, so repeated presses do not restart
		// the transition.
		if ( epmWindow.CurrentPanel != pnlScore )
			epmWindow.BringIn(pnlScore);
	}
	
	public void ShowStats()
	{	
		if ( epmWindow.CurrentPanel != pnlStats )
			epmWindow.BringIn(pnlStats);
	}
	
	public void ShowBoard()
	{		
		if ( epmWindow.CurrentPanel != pnlBoard )
			epmWindow.BringIn(pnlBoard);
	}
	
// show gamecenter leaderboard
	
	public void ShowGCLeaderboard()
	{
		// Nothing happens if no scrScoreKeeper exists in the scene.
		scrScoreKeeper sk = FindObjectOfType(typeof(scrScoreKeeper)) as scrScoreKeeper;
		
		if ( sk != null )
		{
			sk.ShowLeaderboard(levelBase, typeBase);
		}
		
	}
		
/*
	Leaderboard IO
*/
	
	public void LoadScoresForLevel(int levelIndex, int boardType)
	{
		
		// Sets the shared level and type so later saves, ranks and completion keys use this board.
		levelBase = levelIndex;
		typeBase = boardType;
		
		string s = "score.";
		
		if ( levelIndex < 10 )
			s += "0";
			
		// Row keys are 1-based in row order; e.g. level 3, type 0 gives "score.03.0.1",
		// "score.03.0.2", and so on.
		s = s + "" + levelIndex + "." + boardType + ".";

// fill the leaderboard from stored data
//		
		int i = 1;
	
		foreach( scrLeaderboardRow r in rows )
		{
			r.LoadData(s + i, boardType);
			
			i ++;
		}
		
	}
	
	/// <summary>
	/// Uses the same key pattern as LoadScoresForLevel but does not change levelBase or typeBase.
	/// </summary>
	public void SaveScoresForLevel(int levelIndex, int boardType)
	{
		
		string s = "score.";
		
		if ( levelIndex < 10 )
			s += "0";
			
		s = s + "" + levelIndex + "." + boardType + ".";
		
		int i = 1;
		
		foreach( scrLeaderboardRow r in rows )
		{
			r.SaveData(s + i, boardType);
			
			i ++;
		}
		
	}
	
	/// <summary>
	/// Each row writes its defaults back to storage, then the completion flag for this type and the
	/// "hasplayed" key are cleared.
	/// </summary>
	public void ResetScoresForLevel()
	{
		string s = "score.";
		
		if ( levelBase < 10 )
			s += "0";
			
		s = s + "" + levelBase + "." + typeBase + ".";
		
		int i = 1;
		
		foreach( scrLeaderboardRow r in rows )
		{
			r.ResetData(s + i, typeBase);
			
			i ++;
		}
		
		s = "gold.";
		
		if ( levelBase < 10 )
			s += "0";
			
		s = s + "" + levelBase;
		
			
		if ( typeBase == 1 )
		{
		
			PlayerPrefs.SetInt(s + ".icecream", 0);		
		}
		
		if ( typeBase == 0 )
		{
			
			PlayerPrefs.SetInt(s + ".monster", 0);
			
		}
		
		PlayerPrefs.SetInt(s + ".hasplayed", 0);
		
	}
	
// get the position number the current score corresponds to
//
	
	public int CheckScore()
	{
		// Counts rows whose score is not beaten, so ties rank below the existing entry; e.g. rows
		// 900, 500, 300 with score 500 gives 3, and beating no row gives the row count plus one.
		int p = 1;
		
		foreach( scrLeaderboardRow r in rows )
		{
			if ( i_score > r.Score ) break;
			
			p ++;
		}
		
		return p;
	}
	
// find the place to put the new score in
//
	
	public int InsertScore()
	{
		// Same ranking rule as CheckScore, repeated so the rank matches the rows at the time of
		// insertion.
		int p = 1;

		foreach( scrLeaderboardRow r in rows )
		{
			if ( i_score > r.Score ) break;
			
			p ++;
		}
		
	// now we have the rank of the new score
		
		if ( p < 11 )
		{
	// the new score is top 10, insert it
			
			for ( int i = 9; i >= p; i-- )
			{
				// Shifts rows down from the bottom so no entry is overwritten before it is copied;
				// e.g. rank 3 copies rows[8] to rows[9] down to rows[2] to rows[3], and the old
				// last entry is dropped, which needs at least ten rows.
				scrLeaderboardRow r1 = rows[i-1], r2 = rows[i];
				
				r2.Score = r1.Score;
				r2.Name = r1.Name;
				r2.Wave = r1.Wave;
				r2.Icecreams = r1.Icecreams;
			}
			
			// Only the new row is recoloured to the score highlight.
			rows[p-1].Colour = scoreHighlight;
			
			rows[p-1].Score = i_score;
			rows[p-1].Name = edtName.Text;
			rows[p-1].Wave = i_wave;
			rows[p-1].Icecreams = i_lives;
			
			// The name is kept for the next prefill, and the whole board is saved at once.
			PlayerPrefs.SetString("lastHighscoreName", edtName.Text);
			
			SaveScoresForLevel(levelBase, typeBase);
			
		} // if
		
		return p;
		
	} // InsertScore
	
/*
	String formatting, used for scores
*/
	
	private string FormatScore(int score)
	{
		// Builds groups of three digits from the right, zero-padding every group but the leading
		// one; e.g. 1005042 gives ",042", then ",005", then "1", so "1,005,042", and a negative
		// score returns an empty string.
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
