/*
 * Loads scene BotControl.lvl + 3 asynchronously at start; level 1 gives scene 4.
 */
using UnityEngine;
using System.Collections;

public class LoadingGame : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		AsyncOperation aSync = Application.LoadLevelAsync(BotControl.lvl + 3);
		yield return aSync;
	}
}
