/*
 * Runs one round of the monster-flicking game: it spawns pooled monsters on a timer, scores each
 * accepted monster by colour chains and rainbow patterns, and handles lives and bonuses until the
 * game ends. Start and Restart reset the shared counters and fill the per-colour monster pools,
 * and Update then drives waves, spawning, countdowns and the end of the game. MonsterAccepted,
 * MonsterGotIcecream and the public DoBonus methods are the entry points for events that other
 * scripts report, and they change the same score, multiplier and timer fields that Update reads.
 * levelType 0 is a lives mode that ends when the ice creams run out. levelType 1 is a timed mode
 * with a frenzy every fourth wave, and it ends once the field empties after wave 12. Results go to
 * the score keeper and leaderboard, and first-time achievements are recorded in PlayerPrefs.
 */
using UnityEngine;

public class scrHungryMonsterGM : MonoBehaviour {

    private bool initialised = false;

    public SpriteText lblWinText;

	public GameObject lblMessage;
    public GameObject lblMisc;
    public SpriteText lblRainbows;

    /// <summary>
    /// Life icons. In levelType 0 their count sets the starting lives and icons are hidden from the
    /// highest index down as ice creams are eaten. In levelType 1 they are hidden at start and
    /// shown one by one as gold lives are won.
    /// </summary>
    public GameObject[] sprLives;

    /// <summary>
    /// Spawn points: one is picked at random for each monster, and its position plus a random
    /// offset inside a unit sphere becomes the monster's start.
    /// </summary>
    public GameObject[] objSpawns;
    public GameObject[] objMonsterOrigin;
    public GameObject[] objMonsterGroups;
    public GameObject[] bonusSpawns;

    /// <summary>
    /// One array per colour index 0–3, filled in Start from the children of objMonsterGroups,
    /// inactive ones included. Monsters are reused from here by checking their alive flag, not
    /// instantiated.
    /// </summary>
    private scrMonsterBehaviour[][] objMonsterPools;

    public scrScoreScroller lblScore;

    public scrPortalCollider[] portalObjects;

    public PackedSprite sprFrenzyIndicator;

    protected int score = 0;
    protected int lives = 0;
    protected int goldLives = 0;
    protected int rainbows = 0;
    /// <summary>
    /// Current wave, starting at 1 and raised every 15 seconds of unpaused time measured by
    /// waveTicker.
    /// </summary>
    protected int wave = 0;
    protected float waveTicker = 0.0f;

    /// <summary>
    /// Seconds between spawns. Start uses 3.0 until the first wave change, and after that it is
    /// recomputed from spawnFreqBase, spawnFreqWaveInc and spawnFreqCap.
    /// </summary>
    protected float spawnFreq = 3.0f;
    public float spawnFreqBase = 2.5f;
    public float spawnFreqWaveInc = 0.035f;
    public float spawnFreqCap = 1.0f;

    /// <summary>
    /// Random jitter added to spawnFreq, redrawn within plus or minus spawnFreqRange at each spawn,
    /// so it applies to the following interval.
    /// </summary>
    protected float spawnFreqValue = 0.0f;
    protected float spawnFreqRange = 0.25f;

    protected int spawnRemain = 0;
    protected float spawnTicker = 0.0f;

    protected bool gameOver = false;

    public scrPanelControlSequencer pcsWaveStart;
    public SpriteText lblWave;

    public scrPanelControlSequencer pcsAchievement;
    public SpriteText lblAchievement;

    /// <summary>
    /// A spawned monster's speed is drawn between min and max. Each grows by its per-wave increment
    /// times wave, and that growth is clamped to its cap.
    /// </summary>
    public float minSpeedBase = 1.0f;
    public float minSpeedWaveInc = 0.005f;
    public float minSpeedCap = 1.0f;
    public float maxSpeedBase = 1.5f;
    public float maxSpeedWaveInc = 0.035f;
    public float maxSpeedCap = 2.5f;

    public string levelName;
    public int levelIndex;
    public int levelType;

    protected scrScoreKeeper scoreKeeper;

    /// <summary>
    /// Scales every score. In levelType 0 it grows by 1 on every tenth wave.
    /// </summary>
    public float difficultyScoreMultiplier = 1.0f;

    /// <summary>
    /// specialMultiplier is set by the ghost, music and vacuum bonuses for specialLength seconds.
    /// rainbowMultiplier is set when a double, triple, quad or larger rainbow completes and is
    /// reset to 1 in EndRainbowMode.
    /// </summary>
    protected float specialMultiplier = 1.0f;
    protected float specialLength = 0.0f;
    protected float rainbowMultiplier = 1.0f;

    /// <summary>
    /// Colour of the previous accepted monster, or -1 when there is no chain to extend.
    /// </summary>
    protected int lastMonsterIndex = -1;

    /// <summary>
    /// normalMultiplier is the length of the current same-colour chain and the base of a monster's
    /// squared score. The rainbow fields track a multi-colour rainbow attempt, and the
    /// singleRainbow fields track a run of four different adjacent colours.
    /// </summary>
    protected int normalMultiplier = 1;
    protected int rainbowProgress = 0;
    protected int rainbowMultiplierCurr = 0;
    protected int rainbowMultiplierMax = 0;
    protected int rainbowAttemptStart = 0;
    protected int rainbowAttemptDir = 0;
    protected int singleRainbowProgress = 0;
    protected int singleRainbowDir = 0;

    /// <summary>
    /// rainbowCount[0] counts single rainbows, and indices 1, 2 and 3 count double, triple and quad
    /// rainbows. A levelType 0 game ends as a golden win only if all four are above zero.
    /// </summary>
    protected int[] monsterCount = new int[4];
    protected int[] rainbowCount = new int[4];

    /// <summary>
    /// Set after wave 12 in levelType 1. Spawning stops and Update ends the game once no monsters
    /// and no blocked portals remain.
    /// </summary>
    protected bool waitForNoMonsters = false;

    private scrTimeKeeper sTK;
    private scrLeaderboard sBoard;
    private scrAudioSequencer sMusic;

    private scrAudioMute soundFx;

    protected bool rainbow = false;
    protected float rainbowLength = 0.0f;

    /// <summary>
    /// Each constant indexes the parallel arrays bonus_keys and bonus_strings. Indices 0–9 also
    /// index bonus_sprites and bonus_weights.
    /// </summary>
    private int bonus_candyCane =     0;
    private int bonus_music = 		  1;
    private int bonus_ghost =   	  2;
    private int bonus_goldMonster =   3;
    private int bonus_qbism =   	  4;
    private int bonus_rainbow = 	  5;
    private int bonus_shakeBake =     6;
    private int bonus_sixPack =       7;
    private int bonus_anvil =         8;
    private int bonus_vacuum =        9;
    private int trophy_doubleRainbow =  10;
    private int trophy_tripleRainbow =  11;
    private int trophy_quadRainbow =    12;
    private int trophy_100monstr =      13;
    private int trophy_1000monstr =     14;
    private int trophy_10000monstr =    15;
    private int trophy_100monstrGame =  16;
    private int trophy_10games =        17;
    private int trophy_100games =       18;
    private int trophy_500games =       19;
    private int trophy_blocker =        20;
    private int trophy_5000score01 =    21;
    private int trophy_5000score02 =    22;
    private int trophy_5000score03 =    23;
    private int trophy_3goldicecreams = 24;

    public GameObject[] bonus_sprites;

    /// <summary>
    /// Banner text shown after "Achievement: ", at the same index as the matching entry in
    /// bonus_keys.
    /// </summary>
    private string[] bonus_strings = {
                                        "bonus_candyCane",
                                        "Get down and boogie!",
                                        "Wooooo-oooo!",
                                        "Golden MonstR!!!",
                                        "bonus_qbism",
                                        "bonus_rainbow",
                                        "bonus_shakeBake",
                                        "Six Pack o Cola",
                                        "Squashed!",
                                        "Blown away!",  
                                        "Double RAINBOW",
                                        "Triple RAINBOW",
                                        "Quad RAINBOW",
                                        "100 MONSTRs flicked",
                                        "1000 MONSTRs flicked",
                                        "10000 MONSTRs flicked",
                                        "100 MONSTRs in a game",
                                        "You've played 10 games of Hungry MONSTR",
                                        "You've played 100 games of Hungry MONSTR",
                                        "You've played 500 games of Hungry MONSTR",
										"You got your first MONSTR stuck",
										"trophy_5000score01",
                                        "trophy_5000score02",
                                        "trophy_5000score03",
                                        "3 Golden Ices!"                                        
                                     };

    /// <summary>
    /// PlayerPrefs keys holding how many times each achievement was earned. The gold-monster and
    /// three-gold-ice-cream keys get a per-level suffix.
    /// </summary>
    private string[] bonus_keys = {
                                        "bonus_greenEgg",
                                        "bonus_music",
                                        "bonus_ghost",
                                        "bonus_goldMonster",
                                        "bonus_qbism",
                                        "bonus_rainbow",
                                        "bonus_shakeBake",
                                        "bonus_sixPack",
                                        "bonus_anvil",
                                        "bonus_fan",
                                        "trophy_doubleRainbow",
                                        "trophy_tripleRainbow",
                                        "trophy_quadRainbow",
                                        "trophy_100monstr",
                                        "trophy_1000monstr",
                                        "trophy_10000monstr",
                                        "trophy_100monstrGame",
                                        "trophy_10games",
                                        "trophy_100games",
                                        "trophy_500games",
                                        "trophy_blocker",
                                        "trophy_5000score01",
                                        "trophy_5000score02",
                                        "trophy_5000score03",
                                        "trophy_3goldicecreams"
                                    };

    /// <summary>
    /// Zeroes every achievement count in PlayerPrefs.
    /// </summary>
    private void ResetAchievements()
    {
        foreach(string s in bonus_keys)
        {
            PlayerPrefs.SetInt(s, 0);
        }
        // The per-level keys are reset only for the suffixes .01 to .03, so levels 1 to 3.
        for (int i = 1; i < 4; i++)
        {
            PlayerPrefs.SetInt(bonus_keys[trophy_3goldicecreams]+".0"+i, 0);
            PlayerPrefs.SetInt(bonus_keys[bonus_goldMonster]+".0"+i, 0);
        }
    }

    /// <summary>
    /// Raises an achievement's stored count and shows the banner and records it with the score
    /// keeper only the first time, when the stored count is still 0.
    /// </summary>
    private void IncrementAndCheckAchievement(int idx)
    {
        string thisKey = bonus_keys[idx];

        // These two achievements are counted per level with a two-digit suffix: levelIndex 3 gives
        // ".03" and levelIndex 12 gives ".12".
        if(idx == trophy_3goldicecreams || idx == bonus_goldMonster)
        {
            if(levelIndex < 10)
            {
                thisKey = thisKey+".0"+levelIndex;
            }
            else
            {
                thisKey = thisKey+"."+levelIndex;
            }            
        }
        
        if (PlayerPrefs.GetInt(thisKey, 0) == 0)
        {
            lblAchievement.Text = "Achievement: "+bonus_strings[idx];
            pcsAchievement.TriggerSequence();
            scoreKeeper.SetAchievement(thisKey);
        }
        // The count grows on every call, so the banner appears for a given key only once until
        // ResetAchievements runs.
        PlayerPrefs.SetInt(thisKey, PlayerPrefs.GetInt(thisKey, 0) + 1);
    }

    /// <summary>
    /// Activates the prebuilt sprite for bonus idx and hands it a random bonus spawn point.
    /// Dropping the same bonus again reuses that one object.
    /// </summary>
    private void DropBonus(int idx)
    {
        GameObject bonus = bonus_sprites[idx];
        // Floors a float in [0, Length - 0.01] to get a uniform index from 0 to Length - 1; with 4
        // spawns the float range is 0 to 3.99.
        GameObject spawn = bonusSpawns[Mathf.FloorToInt(Random.Range(0, bonusSpawns.Length - 0.01f))];

        bonus.SetActiveRecursively(true);
        (bonus.GetComponent("scrDraggableBonusBehaviour") as scrDraggableBonusBehaviour).SpawnBonus(spawn);
    }

    /// <summary>
    /// Relative chance of each bonus in DropRandomBonus, indexed like bonus_sprites. Entries of 0
    /// are never chosen at random, though rainbow and six-pack are still dropped directly by
    /// MonsterAccepted.
    /// </summary>
    public int[] bonus_weights    = {
                                        750,
                                        100,
                                        100,
                                        0,
                                        450,
                                        0,
                                        250,
                                        0,
                                        100,
                                        100
                                    };

    private int bonus_totalWeights = 0;

    /// <summary>
    /// frenzyTicker is 0 when no frenzy is running. A frenzy starts it at -2, so the announcement
    /// comes 2 seconds later and the frenzy ends when it passes 25. frenzyDeaths counts ice creams
    /// eaten since it was last reset.
    /// </summary>
    protected float frenzyTicker = 0.0f;
    protected bool frenzyInit = false;
    protected int frenzyDeaths = 0;

    protected float frenzyInd = 0.0f;
    /// <summary>
    /// The frenzy indicator moves along x from start over dist units at dt units per second and
    /// stops at 3.0, which is start + dist.
    /// </summary>
    private float start = -2.8f;
    private float dist = 5.8f;
    private float dt = 0.0f;

    private int tutorialSpawnIndex = 0;

    /// <summary>
    /// Picks a weighted bonus. The random range is 1.5 times the total weight, so rolls at or above
    /// the total drop nothing.
    /// </summary>
    private void DropRandomBonus()
    {
        // With the default weights the total is 1850 and the roll runs 0 to 2774. A roll of 900
        // passes 750 and stops at 850, dropping bonus 1; a roll of 2000 matches no bonus.
        int nBonus = Mathf.FloorToInt(Random.Range(0, bonus_totalWeights * 1.5f - 0.01f));

        int runningTotal = 0;
        int j = 0;
        // Walks the cumulative weights, and the first bonus whose running total exceeds the roll
        // is dropped.
        foreach(int i in bonus_weights)
        {
            runningTotal += i;
            if (nBonus < runningTotal)
            {
                DropBonus(j);
                return;
            }
            j++;
        }
    }

	// Use this for initialization
	void Start () {

        score = 0;
        rainbows = 0;

        // levelType 0 starts with one life per icon. Other types start with no lives and hidden
        // icons, and use the frenzy indicator speed instead.
        if (levelType == 0)
        {
            lives = sprLives.Length;
            goldLives = 0;
        }
        else
        {            
            // 5.8 / 45 ≈ 0.129 units per second, so the indicator crosses its full track in 45
            // seconds. Waves change every 15 seconds, so wave 4, the first frenzy, begins at about
            // that time.
            dt = dist / 45.0f;
            lives = 0;
            goldLives = 0;
            foreach (GameObject g in sprLives)
            {
                g.SetActiveRecursively(false);
            }
        }
        initialised = false;
        waveTicker = 0.0f;
        frenzyTicker = 0.0f;        
        // A huge value makes the spawn check pass on the first unpaused frame, so one monster
        // appears at once.
        spawnTicker = 9999.0f;

        gameOver = false;
        wave = 1;

        rainbow = false;
        rainbowLength = 0.0f;

        // The total is needed by DropRandomBonus and must be recomputed here because bonus_weights
        // is public and can differ per scene.
        bonus_totalWeights = 0;
        foreach (int i in bonus_weights)
        {
            bonus_totalWeights += i;
        }

        // Scene singletons located once. Only sMusic is checked for null later; the others are
        // used directly.
        sTK = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
        scoreKeeper = FindObjectOfType(typeof(scrScoreKeeper)) as scrScoreKeeper;
        sMusic = FindObjectOfType(typeof(scrAudioSequencer)) as scrAudioSequencer;
        sBoard = FindObjectOfType(typeof(scrLeaderboard)) as scrLeaderboard;
        soundFx = FindObjectOfType(typeof(scrAudioMute)) as scrAudioMute;

        sBoard.i_lives = lives;
        sBoard.levelName.Text = levelName;
        
        // Pools must be built before Update spawns anything, because FindRandomAvailableMonster
        // reads them.
        objMonsterPools = new scrMonsterBehaviour[4][];
        objMonsterPools[0] = objMonsterGroups[0].GetComponentsInChildren<scrMonsterBehaviour>(true);
        objMonsterPools[1] = objMonsterGroups[1].GetComponentsInChildren<scrMonsterBehaviour>(true);
        objMonsterPools[2] = objMonsterGroups[2].GetComponentsInChildren<scrMonsterBehaviour>(true);
        objMonsterPools[3] = objMonsterGroups[3].GetComponentsInChildren<scrMonsterBehaviour>(true);
        
        if (sMusic != null)
        {
            sMusic.PlayLevelMusic();
        }
	}

    /// <summary>
    /// Returns the round to its starting state without reloading: the counters, frenzy, rainbow and
    /// special timers and the multipliers are reset, every pooled monster is removed and the time
    /// keeper restarts.
    /// </summary>
    public void Restart()
    {
        score = 0;
        rainbows = 0;

        if (levelType == 0)
        {
            lives = sprLives.Length;
            goldLives = 0;
            // Icons hidden by eaten ice creams in the previous game are shown again.
            foreach (GameObject g in sprLives)
            {
                g.SetActiveRecursively(true);
            }
            difficultyScoreMultiplier -= wave / 10;
        }
        else
        {            
            dt = dist / 45.0f;
            lives = 0;
            goldLives = 0;
            foreach (GameObject g in sprLives)
            {
                g.SetActiveRecursively(false);
            }
        }
        initialised = false;
        waveTicker = 0.0f;
        frenzyTicker = 0.0f;
        frenzyInit = false;
        frenzyDeaths = 0;
        frenzyInd = 0.0f;
        spawnTicker = 9999.0f;
        spawnFreq = 3.0f;

        gameOver = false;
        wave = 1;

        rainbow = false;
        rainbowLength = 0.0f;

        waitForNoMonsters = false;

        endingRainbow = false;

        specialLength = 0.0f;
        specialMultiplier = 1.0f;
        rainbowMultiplier = 1.0f;

        sBoard.i_lives = lives;

        // Fresh arrays, so the golden-win check in GameOver counts only rainbows from this game.
        monsterCount = new int[4];
        rainbowCount = new int[4];

        normalMultiplierMax = 0;

        ResetRainbowFlags();
        ResetMultiplier();

        // Each pool is cleared through DestroyMe so monsters still on the field from the previous
        // game are handled by their own script.
        foreach (scrMonsterBehaviour m in objMonsterPools[0])
        {
            m.DestroyMe();
        }
        foreach (scrMonsterBehaviour m in objMonsterPools[1])
        {
            m.DestroyMe();
        }
        foreach (scrMonsterBehaviour m in objMonsterPools[2])
        {
            m.DestroyMe();
        }
        foreach (scrMonsterBehaviour m in objMonsterPools[3])
        {
            m.DestroyMe();
        }

        sTK.Restart();

        if (sMusic != null)
        {
            sMusic.PlayLevelMusic();
        }
    }

    /// <summary>
    /// Clones a template label, sets its text, colour and character size, and activates it.
    /// SpawnFloater uses the lblMisc template and SpawnMessageFloater uses lblMessage.
    /// </summary>
    private void SpawnFloater(string t, Color c, float s = 1.0f)
    {
        GameObject floater = (GameObject)Instantiate(lblMisc);
        SpriteText st = floater.GetComponent("SpriteText") as SpriteText;
        st.Text = t;
        st.color = c;
        st.characterSize = s;
        floater.SetActiveRecursively(true);
    }

    private void SpawnMessageFloater(string t, Color c, float s = 1.0f)
    {
        GameObject floater = (GameObject)Instantiate(lblMessage);
        SpriteText st = floater.GetComponent("SpriteText") as SpriteText;
        st.Text = t;
        st.color = c;
        st.characterSize = s;
        floater.SetActiveRecursively(true);
    }

    /// <summary>
    /// Adds p points scaled by all current multipliers through CalcPoints, plus r rainbows
    /// unscaled.
    /// </summary>
    public void AddPoints(int p, int r)
    {        
        score += CalcPoints(p);
        rainbows += r;        
    }

    /// <summary>
    /// Monster score is the square of the chain multiplier times the special and rainbow
    /// multipliers, then scaled by difficulty. A chain of 3 with all multipliers at 1 scores 9, and
    /// with rainbowMultiplier 2 it scores (3·2)² = 36.
    /// </summary>
    private int CalcMonsterPoints(int pts)
    {
        int retVal = (int)(difficultyScoreMultiplier * (pts * specialMultiplier * rainbowMultiplier)
                                    * (pts * specialMultiplier * rainbowMultiplier));
        // Also keeps the leaderboard's best chain length and best single-monster score for this
        // session.
        if (pts > sBoard.i_maxMultiplier)
        {
            sBoard.i_maxMultiplier = pts;
        }           

        if(retVal > sBoard.i_flickHighscore)
        {
            sBoard.i_flickHighscore = retVal;
        }
        return retVal;
    }

    /// <summary>
    /// Linear scoring for flat awards: 50 points with specialMultiplier 2 and the rest at 1 gives
    /// 100.
    /// </summary>
    private int CalcPoints(int pts)
    {
        return (int)(difficultyScoreMultiplier * pts*specialMultiplier * rainbowMultiplier);
    }

    /// <summary>
    /// Called when a monster reaches an ice cream. Ignored after game over.
    /// </summary>
    public void MonsterGotIcecream()
    {
        if (gameOver)
        {
            return;
        }

        // The lives count doubles as the index of the icon to hide: with 3 icons, the first loss
        // leaves lives 2 and hides sprLives[2], and the third loss hides sprLives[0] and ends the
        // game.
        lives--;
        if (levelType == 0)
        {
            sBoard.i_lives = lives;
            if (lives > 0)
            {
                sprLives[lives].active = false;
                SpawnMessageFloater("Ice-cream eaten!", Color.red);
            }
            else
            {
                sprLives[lives].active = false;
                GameOver();
            }
        }
        else if (levelType == 1)
        {            
            frenzyDeaths++;
        }
    }

    /// <summary>
    /// Ends the round once: it picks the result text, marks both this object and the time keeper as
    /// over, stores the score and rainbows, and opens the leaderboard.
    /// </summary>
    private void GameOver()
    {
        // In levelType 1 the leaderboard's life count shows gold lives, and the text depends on
        // how many flawless frenzies were earned, from 0 to 3.
        if (levelType == 1)
        {
            sBoard.i_lives = goldLives;
            if (goldLives == 3)
            {
                SpawnMessageFloater("3 GOLD ICE CREAMS", Color.red);
                IncrementAndCheckAchievement(trophy_3goldicecreams);
                lblWinText.Text = "Flawless Victory!!!";
            }
            else if (goldLives == 2)
            {
                lblWinText.Text = "Oh So Close!!";
            }
            else if (goldLives == 1)
            {
                lblWinText.Text = "Ambushed!";
            }
            else
            {
                lblWinText.Text = "Imperfect Win";
            }
        }
        if (levelType == 0)
        {
            bool gameWin = true;
            // A golden win needs at least one single, double, triple and quad rainbow in this
            // game.
            foreach (int i in rainbowCount)
            {
                gameWin = gameWin && (i > 0);
            }            
            if (gameWin)
            {
                SpawnMessageFloater("GOLDEN MONSTR", Color.red);
                IncrementAndCheckAchievement(bonus_goldMonster);
                lblWinText.Text = "Golden MonstR Win!!!";
            }
            else
            {                
                lblWinText.Text = "MonstR Win!";
            }
        }

        // Setting gameOver stops Update's game logic and makes MonsterGotIcecream ignore further
        // losses, so this method cannot run twice in a round through those paths.
        gameOver = true;
        sTK.b_gameOver = true;

        scoreKeeper.UpdateScore(levelIndex, levelType, score);
        scoreKeeper.UpdateRainbows(rainbows);
        sBoard.BeginBoard(levelIndex, levelType);

        soundFx.PlaySpecial(10);

        if (sMusic != null)
        {
            sMusic.PlayGameOverMusic();
        }
    }

    /// <summary>
    /// Clears the multi-colour rainbow attempt but leaves the chain multiplier and single-rainbow
    /// state alone.
    /// </summary>
    private void ResetRainbowFlags()
    {
        rainbowProgress = 0;
        rainbowMultiplierCurr = 0;
        rainbowMultiplierMax = 0;
        rainbowAttemptStart = 0;
        rainbowAttemptDir = 0;
    }

    /// <summary>
    /// Breaks the current chain: the next monster starts fresh at multiplier 1 with no rainbow
    /// progress.
    /// </summary>
    public void ResetMultiplier()
    {
        lastMonsterIndex = -1;
        normalMultiplier = 1;
        ResetRainbowFlags();
        singleRainbowDir = 0;
        singleRainbowProgress = 0;        
    }

    /// <summary>
    /// Inserts thousands separators by taking three digits at a time from the right. For 1005020
    /// the groups are 20, 5 and 1, which become ",020", ",005" and "1", giving "1,005,020".
    /// </summary>
    private string FormatScore(int score)
    {
        if (score == 0)
        {
            return "0";
        }

        string retstr = string.Empty;

        // Groups after the first need zero padding, which is why 5 becomes ",005". The leading
        // group, under 1000, is written without a comma or padding.
        while(score > 0)
        {
            int temp = score % 1000;
            if (score < 1000)
            {
                retstr = temp + retstr;
            }
            else if (temp < 10)
            {
                retstr = ",00" + temp + retstr;
            }
            else if (temp < 100)
            {
                retstr = ",0" + temp + retstr;
            }
            else
            {
                retstr = "," + temp + retstr;
            }
            score /= 1000;
        }        
        return retstr;
    }

    /// <summary>
    /// Wraps a colour index by one step around the four colours: 4 becomes 0 and -1 becomes 3. It
    /// is only ever called with last ± 1, so larger offsets never reach it.
    /// </summary>
    private int WrapColourIndex(int idx)
    {
        if (idx > 3)
        {
            return 0;
        }
        if (idx < 0)        
        {
            return 3;
        }
        return idx;
    }

    protected int normalMultiplierMax = 0;

	/// <summary>
	/// Scores a monster of colour index that reached its portal. The same colour as the previous
	/// one extends the chain, and a different colour checks rainbow patterns and resets the chain
	/// to 1. A double rainbow is two of each of four adjacent colours in one direction, for example
	/// 0,0,1,1,2,2,3,3. Triple uses three of each and quad four.
	/// </summary>
	public void MonsterAccepted (int index)
    {
        monsterCount[index]++;
        sBoard.i_monsterCount[index]++;

        int rainbowBonus = 0;

        // Same colour again: the chain grows, and any single-rainbow run is broken because that
        // needs a different colour each step.
        if (lastMonsterIndex == index)
        {            
            singleRainbowDir = 0;
            singleRainbowProgress = 0;

            if (++normalMultiplier > normalMultiplierMax)
            {
                normalMultiplierMax = normalMultiplier;
            }

            if (!rainbow)
            {
                // Before any colour change the opening run sets the target length: its monsters
                // beyond the first are counted into rainbowMultiplierMax, so 0,0 gives 1 and 0,0,0
                // gives 2.
                if (rainbowProgress == 0)
                {
                    rainbowMultiplierMax++;
                    rainbowAttemptStart = index;
                }
                else if (rainbowProgress == 3 && rainbowMultiplierCurr + 1 == rainbowMultiplierMax)
                {
                    // Reached on the last repeat of the fourth colour, when its run matches the
                    // target; for a double rainbow that is the second 3 in 0,0,1,1,2,2,3,3.
                    DropBonus(bonus_rainbow);
                    if (rainbowMultiplierMax == 1)
                    {
                        IncrementAndCheckAchievement(trophy_doubleRainbow);
                        SpawnMessageFloater("DOUBLE RAINBOW", Color.white);
                        rainbowBonus = 10;
                        rainbowMultiplier = 2.0f;
                    }
                    else if (rainbowMultiplierMax == 2)
                    {
                        IncrementAndCheckAchievement(trophy_tripleRainbow);
                        SpawnMessageFloater("TRIPLE RAINBOW", Color.white);
                        rainbowBonus = 30;
                        rainbowMultiplier = 3.0f;
                    }
                    else if (rainbowMultiplierMax == 3)
                    {
                        IncrementAndCheckAchievement(trophy_quadRainbow);
                        SpawnMessageFloater("QUAD RAINBOW", Color.white);
                        rainbowBonus = 100;
                        rainbowMultiplier = 4.0f;
                    }
                    else
                    {
                        SpawnMessageFloater("YOU GOT WHAT?!", Color.white);
                        rainbowBonus = 1000;
                        // Targets beyond quad scale the multiplier by 1.5, so a target of 4 gives
                        // 6.0. These are not stored in rainbowCount, which has only four entries.
                        rainbowMultiplier = rainbowMultiplierMax * 1.5f;
                    }
                    if (rainbowMultiplierMax < 4)
                    {
                        rainbowCount[rainbowMultiplierMax]++;
                        sBoard.i_rainbowCount[rainbowMultiplierMax]++;
                    }
                    ResetRainbowFlags();                    
                    // The chain is broken so the next monster does not extend the finished
                    // rainbow.
                    lastMonsterIndex = -1;
                }
                else
                {
                    // curr counts repeats of the current colour beyond its first monster.
                    rainbowMultiplierCurr++;                    

                    // A run longer than the target restarts the attempt with this run as the new
                    // opening run, so the next repeat increases the target through the progress-0
                    // branch.
                    if (rainbowMultiplierCurr > rainbowMultiplierMax)
                    {
                        int mm = rainbowMultiplierCurr;
                        ResetRainbowFlags();
                        rainbowMultiplierMax = mm;
                        rainbowAttemptStart = index;
                    }
                }
            }
        }
        else
        {
            // No comparison is possible when there is no previous colour. During rainbow mode,
            // rainbow tracking is skipped entirely.
            if (lastMonsterIndex != -1)
            {
                if (!rainbow)
                {
                    // A single rainbow needs three steps to an adjacent colour in the same
                    // direction, four different colours in all, such as 1,2,3,0 or 2,1,0,3.
                    if (singleRainbowDir == 0)
                    {
                        if (index == WrapColourIndex(lastMonsterIndex + 1))
                        {
                            singleRainbowDir = 1;
                            singleRainbowProgress = 1;
                        }
                        else if (index == WrapColourIndex(lastMonsterIndex - 1))
                        {
                            singleRainbowDir = -1;
                            singleRainbowProgress = 1;
                        }
                        else
                        {
                            singleRainbowDir = 0;
                            singleRainbowProgress = 0;
                        }
                    }
                    else if(index == WrapColourIndex(lastMonsterIndex + singleRainbowDir))
                    {
                        // On the third step the single rainbow pays 50 flat points and one
                        // rainbow, and its tracking and the chain are cleared.
                        singleRainbowProgress++;
                        if (singleRainbowProgress == 3)
                        {
                            SpawnMessageFloater("SINGLE RAINBOW", Color.white);
                            rainbowCount[0]++;
                            sBoard.i_rainbowCount[0]++;
                            AddPoints(50, 0);
                            singleRainbowDir = 0;
                            singleRainbowProgress = 0;
                            lastMonsterIndex = -1;
                            normalMultiplier = 4;
                            rainbowBonus = 1;
                        }
                    }
                    else if (index == WrapColourIndex(lastMonsterIndex - singleRainbowDir))
                    {
                        // A step back the other way restarts the single rainbow in the opposite
                        // direction with the step just made counted as one.
                        singleRainbowDir = -singleRainbowDir;
                        singleRainbowProgress = 1;
                    }
                    else
                    {                                               
                        singleRainbowDir = 0;
                        singleRainbowProgress = 0;

                    }

                    // A colour change with no direction yet starts a rainbow attempt only if an
                    // opening run with repeats exists and the new colour is adjacent.
                    if (rainbowAttemptDir == 0)
                    {
                        if (rainbowMultiplierMax == 0)
                        {
                            ResetRainbowFlags();
                        }
                        else if (index == WrapColourIndex(lastMonsterIndex + 1))
                        {
                            // The adjacent step fixes the direction. progress counts colours
                            // entered after the opening run, and the attempt completes at progress
                            // 3 in the same-colour branch.
                            rainbowAttemptDir = 1;
                            rainbowProgress = 1;
                            rainbowMultiplierCurr = 0;
                        }
                        else if (index == WrapColourIndex(lastMonsterIndex - 1))
                        {
                            rainbowAttemptDir = -1;
                            rainbowProgress = 1;
                            rainbowMultiplierCurr = 0;
                        }
                        else
                        {
                            ResetRainbowFlags();                        
                        }
                    }
                    else if (index == WrapColourIndex(lastMonsterIndex + rainbowAttemptDir)
                        && rainbowMultiplierCurr <= rainbowMultiplierMax)
                    {
                        // Moving on in the same direction: if the run just finished matched the
                        // target, progress advances.
                        if (rainbowMultiplierCurr == rainbowMultiplierMax)
                        {
                            rainbowMultiplierCurr = 0;
                            rainbowProgress++;
                        }
                        else if (rainbowMultiplierCurr > 0)
                        {
                            // A shorter run, still with a repeat, becomes the new target and the
                            // attempt continues at progress 2. A run of a single monster (curr 0)
                            // abandons the attempt.
                            rainbowMultiplierMax = rainbowMultiplierCurr;
                            rainbowMultiplierCurr = 0;
                            rainbowProgress = 2;
                        }
                        else
                        {
                            ResetRainbowFlags();
                        }
                    }
                    else if (rainbowMultiplierCurr > 0 && index == WrapColourIndex(lastMonsterIndex - rainbowAttemptDir))
                    {
                        // A turn back after a run reverses the direction and takes that run as the
                        // new target at progress 1.
                        rainbowAttemptDir = -rainbowAttemptDir;
                        rainbowMultiplierMax = rainbowMultiplierCurr;
                        rainbowMultiplierCurr = 0;
                        rainbowProgress = 1;
                    }
                    else
                    {
                        ResetRainbowFlags();
                    }
                }
                // Any colour change after a previous monster resets the chain to 1, including
                // after a single rainbow.
                normalMultiplier = 1;
            }
        }
        // Every sixth same-colour monster in a row (chain 6, 12, …) earns the six-pack achievement
        // and drops its bonus.
        if (normalMultiplier != 0 && normalMultiplier % 6 == 0)
        {
            IncrementAndCheckAchievement(bonus_sixPack);
            DropBonus(bonus_sixPack);            
        }
        // The chain is scored after the pattern checks, so the multiplier used is the updated one.
        // A chain reset to -1 above is replaced by this index here.
        lastMonsterIndex = index;           
        score += CalcMonsterPoints(normalMultiplier);
        rainbows += rainbowBonus;
    }

    /// <summary>
    /// Makes EndingRainbowMode notify the portals only once per rainbow.
    /// </summary>
    private bool endingRainbow = false;

	// Update is called once per frame
	void Update () {

        if (!initialised)
        {            
            initialised = true;
        }

        // Game logic runs only while unpaused and not over. The score labels below still refresh
        // every frame.
        if (!sTK.b_paused && !gameOver)
        {
            if (rainbow)
            {                
                // The checks run before the decrement: the portals get their warning once less
                // than 2.5 seconds remain, and the mode ends on the frame after the time drops
                // below zero.
                if (rainbowLength < 2.5f)
                {
                    EndingRainbowMode();
                }                
                if (rainbowLength < 0.0f)
                {
                    EndRainbowMode();
                }

                rainbowLength -= sTK.f_deltaTime;
            }

            // A nonzero specialLength means a ghost, music or vacuum effect is running. When it
            // expires the multiplier and particles are reset.
            if (specialLength != 0.0f)
            {
                specialLength -= sTK.f_deltaTime;
                if (specialLength <= 0.0f)
                {
                    specialLength = 0.0f;
                    specialMultiplier = 1.0f;

                    foreach (ParticleEmitter p in bonusMusicParticle)
                    {
                        p.emit = false;
                    }
                    bonusGhostParticle.emit = false;

                    // Level music resumes only if a special bonus replaced it and rainbow music is
                    // not playing.
                    if (endingSpecialMusic && sMusic != null && !rainbow)
                    {
                        sMusic.ResumeLevelMusic();
                    }
                    endingSpecialMusic = false;
                }
            }

            // Counts tagged objects that still carry a monster script, plus portals with a blocked
            // value other than -1. The game ends only when both are zero.
            if (waitForNoMonsters)
            {
                GameObject[] mons = GameObject.FindGameObjectsWithTag("Monster");
                int remain = 0;
                foreach (GameObject g in mons)
                {
                    if (g != null)
                    {
                        scrMonsterBehaviour sMB = g.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
                        if (sMB != null)
                        {
                            remain++;
                        }
                    }
                }

                foreach (scrPortalCollider collider in portalObjects)
                {
                    if (collider.blocked != -1)
                    {
                        remain++;
                    }
                }

                if (remain == 0)
                {
                    // The last frenzy, started at wave 12, is still running when wave 13 sets
                    // waitForNoMonsters. This check rewards it with a gold life if no ice cream
                    // was eaten since it began.
                    if (frenzyDeaths == 0)
                    {
                        AddPoints(10000, 0);
                        sprLives[goldLives].SetActiveRecursively(true);
                        goldLives++;
                    }                    
                    GameOver();
                }
            }

            // Between frenzies the indicator advances by dt for each second since frenzyInd, taken
            // modulo 60, and stops at 3.0.
            if (levelType == 1 && wave < 12 && frenzyTicker == 0)
            {                
                sprFrenzyIndicator.transform.localPosition 
                    = new Vector3(Mathf.Min(start+((sTK.f_time - frenzyInd)%60.0f)*dt,3.0f), 0, -1);
            }

            // The frenzy timer freezes while waitForNoMonsters is set. It starts negative, so the
            // announcement waits until it crosses zero.
            if (frenzyTicker != 0.0f && !waitForNoMonsters)
            {
                frenzyTicker += sTK.f_deltaTime;
                if (frenzyInit && frenzyTicker > 0.0f)
                {
                    frenzyInit = false;
                    lblWave.Text = "MonstR Frenzy";
                    soundFx.PlaySFX(6);
                    pcsWaveStart.TriggerSequence();
                }
                // A frenzy ends 27 seconds after it starts, 2 of them before the announcement. It
                // awards a gold life only if frenzyDeaths stayed 0.
                if (frenzyTicker > 25.0f)
                {
                    if (frenzyDeaths == 0)
                    {
                        AddPoints(10000, 0);
                        sprLives[goldLives].SetActiveRecursively(true);
                        goldLives++;
                        lblWave.Text = "Flawless Frenzy!";
                        soundFx.PlaySpecial(10);
                        pcsWaveStart.TriggerSequence();
                    }
                    else
                    {
                        lblWave.Text = "Frenzy Over";
                        pcsWaveStart.TriggerSequence();
                    }

                    frenzyInd = sTK.f_time;
                    // Rescales dt so the indicator fills its track in the part of the current
                    // minute still left. For a frenzy ending at time 72, 72 % 60 = 12 and dt = 5.8
                    // / (45 × 48/60) ≈ 0.161.
                    dt = dist / (45.0f * ((60.0f - frenzyInd % 60)/60.0f));

                    frenzyTicker = 0.0f;
                    frenzyDeaths = 0;
                }
            }

            // A new wave every 15 seconds of unpaused time.
            if (waveTicker > 15.0f)
            {
                waveTicker = 0.0f;
                wave++;
                sBoard.i_wave = wave;
                
                // levelType 1 stops spawning after wave 12 and waits for the field to clear before
                // ending.
                if (levelType == 1 && wave > 12)
                {
                    spawnFreq = 999.0f;
                    waitForNoMonsters = true;
                }
                else if (levelType == 1 && wave % 4 == 0)
                {
                    // Every fourth wave in levelType 1 (4, 8, 12) starts a frenzy: spawns come at
                    // 0.3 times the normal interval.
                    frenzyTicker = -2.0f;
                    frenzyInit = true;
                    frenzyDeaths = 0;
                    // At wave 4 with the defaults: 2.5 − 0.14 = 2.36, × 0.3 ≈ 0.71 seconds.
                    spawnFreq = 0.3f*(spawnFreqBase - Mathf.Clamp(wave * spawnFreqWaveInc, 0.0f, spawnFreqCap));
                    
                    if (sMusic != null && wave > 4)
                    {
                        // Frenzy waves raise the music pitch by 0.03 per wave after 4; wave 8
                        // gives 1.12.
                        sMusic.SetLevelPitch(1+((wave-4)*0.03f));
                    }
                }
                else
                {
                    // Every other wave drops a random bonus, which may be nothing, and sets the
                    // interval from the wave. With the defaults wave 5 gives 2.5 − 0.175 = 2.325
                    // seconds, and the clamp stops the reduction at 1.0 from wave 29.
                    DropRandomBonus();
                    if (levelType == 0)
                    {
                        lblWave.Text = "Wave " + wave;
                        pcsWaveStart.TriggerSequence();
                    }
                    spawnFreq = spawnFreqBase - Mathf.Clamp(wave * spawnFreqWaveInc, 0.0f, spawnFreqCap);

                    if (sMusic != null && wave > 4)
                    {
                        sMusic.SetLevelPitch(1+((wave-4)*0.01f));
                    }
                }
                // In levelType 0 score scaling rises by 1 at waves 10, 20, 30 and so on.
                if (levelType == 0 && wave % 10 == 0 && wave != 0)
                {
                    difficultyScoreMultiplier += 1;
                }
            }
            waveTicker += sTK.f_deltaTime;            
            spawnTicker += sTK.f_deltaTime;

            // The jitter for the next interval is redrawn before the ticker resets.
            if (spawnTicker > (spawnFreq + spawnFreqValue))
            {
                spawnFreqValue = Random.Range(-spawnFreqRange, spawnFreqRange);
                spawnTicker = 0.0f;

                // The ticker resets even when every pool is busy, so that spawn is skipped rather
                // than retried.
                GameObject spawn = objSpawns[Mathf.FloorToInt(Random.Range(0, objSpawns.Length - 0.01f))];
                scrMonsterBehaviour sMB = FindRandomAvailableMonster();
                if (sMB != null)
                {
                    sMB.gameObject.SetActiveRecursively(true);
                    sMB.transform.position = spawn.transform.position + Random.insideUnitSphere;
                    // The monster runs from its spawn point toward the world origin in the XY
                    // plane.
                    sMB.runDir = new Vector3(-sMB.transform.position.x, -sMB.transform.position.y, 0);
                    // At wave 10 with the defaults the speed is drawn between 1.05 and 1.85.
                    sMB.speed = Random.Range(minSpeedBase + Mathf.Clamp(wave * minSpeedWaveInc, 0.0f, minSpeedCap),
                                             maxSpeedBase + Mathf.Clamp(wave * maxSpeedWaveInc, 0.0f, maxSpeedCap));
                    sMB.alive = true;
                }
            }
        }

        // The score is pushed to the label and leaderboard every frame, paused or not.
        lblScore.SetScore(score);            
        sBoard.i_score = score;

        lblRainbows.Text = string.Empty+rainbows;
	}

    /// <summary>
    /// Returns an inactive monster from a random colour pool, or null if all four pools are in use.
    /// </summary>
    private scrMonsterBehaviour FindRandomAvailableMonster()
    {

        // Random.value can be 1.0, and scaling by 3.999 before flooring keeps the start index
        // within 0–3.
        int idx = Mathf.FloorToInt(Random.value * 3.999f);

        for(int i = 0; i < 4; i++)
        {
            foreach (scrMonsterBehaviour s in objMonsterPools[idx])
            {
                if (s != null && !s.alive)
                {
                    return s;
                }
            }
            // Pools are searched in order from the random start, so a colour whose pool is full
            // passes its chance to the next colour.
            idx = (idx + 1) % 4;
        }

        return null;
    }

    /// <summary>
    /// Starts 15 seconds of rainbow mode. While it runs, MonsterAccepted does no rainbow tracking
    /// and special bonuses keep the rainbow music.
    /// </summary>
    public void DoBonusRainbow()
    {
        rainbow = true;
        rainbowLength = 15.0f;
        endingRainbow = false;

        foreach (scrPortalCollider p in portalObjects)
        {
            p.DoRainbowMode();
        }

        if (sMusic != null)
        {
            sMusic.PlayRainbowMusic();
        }
    }

    /// <summary>
    /// Ends rainbow mode and clears the rainbow score multiplier.
    /// </summary>
    private void EndRainbowMode()
    {
        rainbow = false;
        rainbowLength = 0.0f;
        rainbowMultiplier = 1.0f;
        foreach (scrPortalCollider p in portalObjects)
        {
            p.EndRainbowMode();
        }

        if (sMusic != null)
        {
            sMusic.ResumeLevelMusic();
        }
    }

    /// <summary>
    /// Warns each portal that rainbow mode ends in 2.5 seconds, once per rainbow.
    /// </summary>
    private void EndingRainbowMode()
    {
        if (!endingRainbow)
        {
            foreach (scrPortalCollider p in portalObjects)
            {
                p.EndingRainbowMode(2.5f);
            }
            endingRainbow = true;
        }
    }

    public ParticleEmitter bonusGhostParticle;
    public ParticleEmitter[] bonusMusicParticle;
    public ParticleEmitter bonusAnvilParticle;

    /// <summary>
    /// Set when a special bonus switched the music, so Update resumes level music when the special
    /// ends.
    /// </summary>
    private bool endingSpecialMusic = false;

    /// <summary>
    /// The ghost bonus sets an 8-second ×5 multiplier and scares every monster that is not flying,
    /// running or blocked. The scared count goes to leaderboard bonus slot 2.
    /// </summary>
    public void DoBonusGhost()
    {
        IncrementAndCheckAchievement(bonus_ghost);
        GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
        specialLength = 8.0f;
        specialMultiplier = 5;

        bonusGhostParticle.emit = true;

        int bonusCount = 0;
        
        foreach (GameObject g in monsters)
        {
            scrMonsterBehaviour sMB = g.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
            if (sMB != null && !sMB.flying && !sMB.running && !sMB.blocked)
            {
                sMB.MonsterScared(specialLength);
                bonusCount++;
            }
        }
        // Outside rainbow mode the special music replaces the level music and is restored when
        // specialLength expires.
        if (!rainbow)
        {
            endingSpecialMusic = true;
            if (sMusic != null)
            {
                sMusic.PlayGhostMusic();
            }
        }

        // Adds to the running total and keeps the largest single use.
        sBoard.i_bonusCount[2] += bonusCount;
        if (bonusCount > sBoard.i_bonusMax[2])
        {
            sBoard.i_bonusMax[2] = bonusCount;
        }
    }

    /// <summary>
    /// The music bonus sets a 10-second ×2 multiplier and affects the same kind of monsters as the
    /// ghost. Its stats go to leaderboard slot 3.
    /// </summary>
    public void DoBonusMusic()
    {
        IncrementAndCheckAchievement(bonus_music);
        GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
        specialLength = 10.0f;
        specialMultiplier = 2;

        foreach (ParticleEmitter p in bonusMusicParticle)
        {
            p.emit = true;
        }
        
        int bonusCount = 0;

        foreach (GameObject g in monsters)
        {
            scrMonsterBehaviour sMB = g.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
            if (sMB != null && !sMB.flying && !sMB.running && !sMB.blocked)
            {
                sMB.MonsterMusic(specialLength);
                bonusCount++;
            }
        }
        if (!rainbow)
        {
            endingSpecialMusic = true;
            if (sMusic != null)
            {
                sMusic.PlayBoomBoxMusic();
            }
        }

        sBoard.i_bonusCount[3] += bonusCount;
        if (bonusCount > sBoard.i_bonusMax[3])
        {
            sBoard.i_bonusMax[3] = bonusCount;
        }
    }

    /// <summary>
    /// The vacuum bonus sets a 2-second ×2.5 multiplier, then unblocks the portal of the colour
    /// with the most non-running monsters and pulls in all monsters of that colour. Its stats go to
    /// leaderboard slot 0.
    /// </summary>
    public void DoBonusVacuum()
    {
        IncrementAndCheckAchievement(bonus_vacuum);
        GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
        specialLength = 2.0f;
        specialMultiplier = 2.5f;

        int[] colourBonus = new int[4];

        int idx = -1;
        int high = 0;
        foreach (GameObject g in monsters)
        {
            scrMonsterBehaviour sMB = g.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
            if (sMB != null && !sMB.running)
            {
                colourBonus[sMB.colourIndex]++;
                // Ties go to the colour that reached the highest count first.
                if (colourBonus[sMB.colourIndex] > high)
                {
                    high = colourBonus[sMB.colourIndex];
                    idx = sMB.colourIndex;
                }
            }
        }

        // Nothing happens when no eligible monster exists, though the multiplier above is still
        // set.
        if (idx != -1)
        {
            soundFx.PlaySpecial(12);
            portalObjects[idx].Unblock();

            foreach (GameObject g in monsters)
            {
                scrMonsterBehaviour sMB = g.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
                if (sMB != null && sMB.colourIndex == idx && !sMB.running)
                {                    
                    sMB.MonsterVacuum();
                }
            }

            sBoard.i_bonusCount[0] += high;
            if (high > sBoard.i_bonusMax[0])
            {
                sBoard.i_bonusMax[0] = high;
            }
        }
    }

    /// <summary>
    /// The anvil bonus squashes each eligible monster with about a 67% chance and counts it as
    /// flicked. It pays 150 points per squashed monster before multipliers, and its stats go to
    /// leaderboard slot 1.
    /// </summary>
    public void DoBonusAnvil()
    {
        IncrementAndCheckAchievement(bonus_anvil);
        GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");        

        // This local total hides the score field, so the points reach the real score only through
        // AddPoints below.
        int score = 0;

        foreach (GameObject g in monsters)
        {
            if (Random.value > 0.33f)
            {
                scrMonsterBehaviour sMB = g.GetComponent("scrMonsterBehaviour") as scrMonsterBehaviour;
                if (sMB != null && !sMB.flying && !sMB.running && !sMB.blocked)
                {
                    sMB.MonsterAnvil(bonusAnvilParticle);
                    score += 150;
                    monsterCount[sMB.colourIndex]++;
                    sBoard.i_monsterCount[sMB.colourIndex]++;
                }
            }
        }
        // The total is scaled once: 3 squashed monsters with difficulty 1 and specialMultiplier 2
        // add 450 × 2 = 900.
        AddPoints(score, 0);        

        // Dividing by 150 recovers how many monsters were squashed.
        sBoard.i_bonusCount[1] += (score / 150);
        if ((score / 150) > sBoard.i_bonusMax[1])
        {
            sBoard.i_bonusMax[1] = (score / 150);
        }
    }
}
