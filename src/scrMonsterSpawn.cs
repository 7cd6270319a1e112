/*
 * A component whose only method, Start, is empty.
 */
using UnityEngine;

public class scrMonsterSpawn : MonoBehaviour
{
	
	void Start ()
	{
	}
}
