/*
 * Handles the main menu's buttons: it picks the first scene from the arcade-mode flag, can wipe
 * saved evolutions and toggles a camera icon. It also listens for Everyplay's face-cam permission
 * answer, which moves on to the map.
 */
using UnityEngine;
using System.Collections;

public class MainMenuSceneController : MonoBehaviour {

		public GameObject camIcon;
		public bool camEnabled;
	
	// Use this for initialization
	void Start () {
			// Set the everyplay API's event handler
			Everyplay.SharedInstance.FaceCamRecordingPermission += CheckForRecordingPermission;
	}
	
	void OnDestroy () {
			Everyplay.SharedInstance.FaceCamRecordingPermission -= CheckForRecordingPermission;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnStartGameClicked() {
			// With is_arcade_mode false the map scene loads; when it is true, play starts straight
			// in the game scene.
			if (!(SingletonMonoBehaviour<DictionaryManager>.Instance.Get("GameParameters")["data"])["is_arcade_mode"].AsBool) {
					Application.LoadLevel("Map");
			} else {
					Application.LoadLevel("Game");
			}
	}
	
	public void OnClearDataClicked() {
		// Only the evolutions table is replaced with an empty one before saving.
		GameStateManager.GetInstance().PlayerData.evolutions = new System.Collections.Hashtable();
		GameStateManager.GetInstance().SaveData();
	}
	
	public void OnSettingsClicked() {
			Application.LoadLevel("SettingsScene");
	}
	
	public void OnCamClicked() {
			// The icon shows the state after the click, then the flag flips.
			if (camEnabled) {
					camIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/CamIconDisabled");
			} else {
					camIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/CamIconEnabled");
			}
			
			camEnabled = !camEnabled;
	}
	
	/// <summary>
	/// Either answer is only logged; the map scene loads in both cases.
	/// </summary>
	private void CheckForRecordingPermission(bool granted) {
			if (granted)
			{
					Debug.Log("Microphone access was granted");
			}
			else
			{
					Debug.Log("Microphone access was DENIED");
			}
			Application.LoadLevel("Map");
	}
}
