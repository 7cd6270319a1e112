/*
 * Shows the zone-select screen and starts the chosen zone. Start loads each zone's saved gold
 * progress from PlayerPrefs into levelData, marks which zone gets an exclamation mark, and starts
 * the theme music. ShowLevelZoneDetail fills the detail window for one zone and records it in
 * chosenLevelIndex. LaunchEndless or LaunchFrenzy then sets levelType, saves the zone as played,
 * runs the launch panels and stamps start. Update waits mdelay seconds after that stamp and loads
 * the scene.
 */
using UnityEngine;

public class scrLevelSelectZone : MonoBehaviour
{
	public scrLevelInfo[] levelData;
	
	public int chosenLevelIndex;
	public float mdelay;
	
	public scrPanelControl[] showZoneDetails;
	public scrPanelControl[] launchZoneLevel;
	
	public bool showSpinner;
	public bool hideSpinner;
	
	/// <summary>
	/// Zero until a launch is requested; after that it holds the Time.time of the request, which
	/// both arms Update and blocks repeat launches.
	/// </summary>
	protected float 	start;
	protected int		levelType;
	protected int   	levelOffset;
	
	protected scrAudioSequencer sMusic;
	
	public PackedSprite[] 	medalRainbows;
	public PackedSprite[] 	goldIcecreams;
	public PackedSprite 	goldMonster;
	public SpriteText		labelLevelName;
	public SpriteText		labelDifficulty;
   public SpriteText		labelEndlessScore;
   public SpriteText		labelFrenzyScore;
   public SpriteText		labelEndlessTitle;
   public SpriteText		labelFrenzyTitle;
   public GameObject[]  windowBackgrounds;
   public GameObject[]  windowBackgroundsOutline;

	private int i_goldMonsterBits;
	private int i_goldIcecreams;
	
	void Start ()
	{
  	int iZone = 1;
  	bool foundOne = false;
  	bool foundTwo = false;
   	foreach(scrLevelInfo ldata in levelData)
   	{
	   	// Zones are numbered from 1 and padded to two digits, so zone 7 reads keys under "gold.07"
	   	// and zone 12 under "gold.12".
	   	string 	sPlayerPrefKey = "gold.";
   		if (iZone < 10)
				sPlayerPrefKey += "0";
			sPlayerPrefKey += "" + iZone;
			ldata.iGoldIcecreams = PlayerPrefs.GetInt(sPlayerPrefKey + ".icecream", 0);
			ldata.iGoldMonsterBits = PlayerPrefs.GetInt(sPlayerPrefKey + ".monster", 0);
			
			// Once zone 1 is flagged, foundOne stops every later zone from being flagged. Zones
			// past the third are flagged whenever they are unplayed and zone 1 has been played.
			ldata.bExclamationMark = !foundOne && PlayerPrefs.GetInt(sPlayerPrefKey + ".hasplayed") == 0;
			if (iZone == 1 && ldata.bExclamationMark)
				foundOne = true;
			// Zone 2 keeps its mark only when zone 1 was already played; zone 3 loses its mark if
			// zone 1 or zone 2 took it.
			if (iZone == 2)
			{
				if (!foundOne && ldata.bExclamationMark)
					foundTwo = true;
				else
					ldata.bExclamationMark = false;
			}
			if (iZone == 3)
			{
				if (foundOne || foundTwo)
					ldata.bExclamationMark = false;
			}
				
			++iZone;
   	}
		sMusic = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
		if (sMusic != null)
		{
			sMusic.PlayThemeMusic();
		}
	}
	
	// Update is called once per frame
	void Update() 
	{
		if (start != 0 && Time.time > start + mdelay)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer && showSpinner)
			{
				EtceteraBinding.showActivityView();        
        	}
			if (Application.platform == RuntimePlatform.IPhonePlayer && hideSpinner)
			{
				EtceteraBinding.hideActivityView();        
        	}
			// The scene index is the sum of three parts. For example, levelOffset 0, levelIndex 4
			// and Frenzy (levelType 1) load scene 5; Endless loads scene 4.
			Application.LoadLevel(levelOffset + levelData[chosenLevelIndex].levelIndex + levelType);
			
		}
   }
   
  public int iGoldMonsterBits
  {
		get
		{
			return i_goldMonsterBits;
		}
		set
		{
			i_goldMonsterBits = value;
			// The four low bits each show one medal rainbow, and the gold monster appears only
			// when all four are set (15). For example, 0x05 shows rainbows 0 and 2 and no monster.
			goldMonster.Hide(i_goldMonsterBits != 15);
			medalRainbows[0].Hide((i_goldMonsterBits & 0x01) == 0);
			medalRainbows[1].Hide((i_goldMonsterBits & 0x02) == 0);
			medalRainbows[2].Hide((i_goldMonsterBits & 0x04) == 0);
			medalRainbows[3].Hide((i_goldMonsterBits & 0x08) == 0);
		}
  }
  
  public int iGoldIcecreams
  {
		get
		{
			return i_goldIcecreams;
		}
		set
		{
			i_goldIcecreams = value;
			// A count of 2 shows the first two icons; 0 hides all three, and 3 or more shows all
			// three.
			goldIcecreams[0].Hide(i_goldIcecreams < 1);
			goldIcecreams[1].Hide(i_goldIcecreams < 2);
			goldIcecreams[2].Hide(i_goldIcecreams < 3);
		}
  }
   
   public void ShowLevelZoneDetail(int l)
   {
   	chosenLevelIndex = l;
   	scrLevelInfo ldata = levelData[l];
   	foreach(scrLevelInfo wndwdata in levelData)
   			wndwdata.miniMap.Hide(true);
   	ldata.miniMap.Hide(false);
   	
   	foreach(scrLevelInfo wndwdata in levelData)
   			wndwdata.windowGoldMonster.Hide(true);
   	// goldMonster must be pointed at the chosen zone's sprite before iGoldMonsterBits is assigned
   	// below, because that setter hides or shows whatever goldMonster refers to.
   	goldMonster = ldata.windowGoldMonster;
   	
   	foreach(GameObject bgdata in windowBackgrounds)
   		bgdata.renderer.material = ldata.windowMaterial;
   	foreach(GameObject bgdata in windowBackgroundsOutline)
   		bgdata.renderer.material = ldata.windowOutlineMaterial;
   	
		labelLevelName.Text = ldata.levelName;
		labelDifficulty.Text = ldata.difficulty;
		iGoldMonsterBits = ldata.iGoldMonsterBits;
		iGoldIcecreams = ldata.iGoldIcecreams;
		
      string sPlayerPrefKey = "score.";
      // The score key uses the same two-digit zone number, l + 1. Entry ".0.1" is read for the
      // Endless label and ".1.1" for the Frenzy label, and they fall back to "aaa" and 0 when
      // nothing is stored.
      if (l + 1 < 10)
				sPlayerPrefKey += "0";
			sPlayerPrefKey += "" + (l + 1);
		labelEndlessScore.Text = PlayerPrefs.GetString(sPlayerPrefKey + ".0.1.name", "aaa");
		labelEndlessScore.Text += " - "+FormatScore(PlayerPrefs.GetInt(sPlayerPrefKey + ".0.1.score", 0));
		
		labelFrenzyScore.Text = PlayerPrefs.GetString(sPlayerPrefKey + ".1.1.name", "aaa");
		labelFrenzyScore.Text += " - "+FormatScore(PlayerPrefs.GetInt(sPlayerPrefKey + ".1.1.score", 0));
   	
   	foreach(scrPanelControl p in showZoneDetails)
   		p.DoPanelControl();
   		
   }
   
   public void LaunchFrenzy()
   {
   	levelType = 1;
   	DoLaunchLevel();
   }
   
   public void LaunchEndless()
   {
   	levelType = 0;
   	DoLaunchLevel();
   }
   
   private void DoLaunchLevel()
   {
    // A second button press before the scene loads does nothing, because start is no longer zero.
    if (start == 0f)
    {
    	
    	string 	sPlayerPrefKey = "gold.";
			if (chosenLevelIndex+1 < 10)
				sPlayerPrefKey += "0";
			sPlayerPrefKey += "" + (chosenLevelIndex+1);
			sPlayerPrefKey += ".hasplayed";
      	PlayerPrefs.SetInt(sPlayerPrefKey, 1);
  	 		start = Time.time;
  	 		foreach(scrPanelControl p in launchZoneLevel)
   			p.DoPanelControl();
  	}
  }
  
	/// <summary>
	/// Groups digits in threes with commas, working from the lowest chunk upward and zero-padding
	/// every chunk except the highest. For example, 1005003 yields ",003", then ",005", then "1",
	/// giving "1,005,003". Negative scores skip the loop and return an empty string.
	/// </summary>
	private string FormatScore(int score)
	{
		if (score == 0)
			return "0";
		
		string output = "";
		
		while(score > 0)
		{
			int chunk = score % 1000;
			if (score < 1000)
				output = chunk + output;
			else
			{
				if (chunk < 10)
					output = ",00" + chunk + output;	
				else if (chunk < 100)
					output = ",0" + chunk + output;	
				else
					output = "," + chunk + output;	
			}
			score = score / 1000;
		}
		
		return output;
	}
	
}
