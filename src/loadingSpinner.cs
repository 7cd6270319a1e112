/*
 * Component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class loadingSpinner : MonoBehaviour {
}
