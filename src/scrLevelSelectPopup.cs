/*
 * Button handler passing levelToLoad to the zone's ShowLevelZoneDetail.
 */
using UnityEngine;

public class scrLevelSelectPopup : MonoBehaviour
{
	public int levelToLoad;
	
	public scrLevelSelectZone lsz;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	public void DoBtnPress()
	{
		lsz.ShowLevelZoneDetail(levelToLoad);
	}
}
