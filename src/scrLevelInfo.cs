/*
 * Holds one level-select entry's display data, and its setters toggle sprites. The gold monster
 * shows only when the bits equal 15, meaning all four rainbow sizes recorded by the leaderboard's
 * ".monster" key. Gold icecreams show one per count, up to three.
 */
using UnityEngine;

public class scrLevelInfo : MonoBehaviour
{
	
// information

	public PackedSprite[] goldIcecreams;
	public PackedSprite goldMonster;
	public string levelName;
	public string difficulty;
	public int levelIndex;
	public Color titleColour;
	public PackedSprite miniMap;
	
// exclamation mark object

	public GameObject exclamationMark;
	private bool b_exclamationMark;
	public bool bExclamationMark
	{
		get { return b_exclamationMark; }
		set {
			b_exclamationMark = value;
			
			exclamationMark.SetActiveRecursively(value);
		}
	}
	
// window which appears when we select a level

	public Material windowMaterial, windowOutlineMaterial;
	public PackedSprite windowGoldMonster;
	
	private int i_goldMonsterBits;
	public int iGoldMonsterBits
	{
		get { return i_goldMonsterBits; }
		set {
			i_goldMonsterBits = value;
			
			// Partial bit sets such as 5 keep the gold monster hidden.
			goldMonster.Hide(i_goldMonsterBits != 15);
		}
	}
	
	private int i_goldIcecreams;
	public int iGoldIcecreams
	{
		get { return i_goldIcecreams; }
		set {
			i_goldIcecreams = value;
			
			goldIcecreams[0].Hide(i_goldIcecreams < 1);
			goldIcecreams[1].Hide(i_goldIcecreams < 2);
			goldIcecreams[2].Hide(i_goldIcecreams < 3);
			
		}
	}
	
}
