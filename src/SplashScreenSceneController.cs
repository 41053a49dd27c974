/*
 * Waits three seconds, then loads the main menu, or the game scene directly when the parameters
 * set is_arcade_mode.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenSceneController : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
		StartCoroutine (StartGame ());
	}

	IEnumerator StartGame()
	{
		yield return new WaitForSeconds (3f);
		if (!DictionaryManager.Instance.Get("GameParameters")["data"]["is_arcade_mode"].AsBool)
		{
			Application.LoadLevel ("Main Menu");
		}
		else
		{
			Application.LoadLevel ("Game");
		}
	}
}
