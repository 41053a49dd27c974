/*
 * Shows and changes the player's control scheme. Start labels the scheme held in player data. Each
 * button handler passes a fixed key to ChangeControlScheme, which logs an event, looks that key up
 * in the Controls data, relabels and saves.
 */
using UnityEngine;

public class SettingsSceneController : MonoBehaviour
{
	public UILabel labelControlScheme;
	private PlayerData playerData;

	// Use this for initialization
	public void Start () 
	{
		playerData = GameStateManager.GetInstance().PlayerData;
        labelControlScheme.text = "Control Scheme: " + (string)playerData.controls["id"];
	}

    public void OnBackClicked()
    {
        Application.LoadLevel("Map");
    }

    public void OnClearDataClicked()
    {
        // Wipes the data through the PlayerData cached in Start; the label is not refreshed.
        playerData.WipeData();
    }

    public void OnAverageAccelerationClicked()
    {
        ChangeControlScheme("averageAcceleration");
    }

    public void OnSlowerAccelerationClicked()
    {
        ChangeControlScheme("slowerAcceleration");
    }

    public void OnSlowerClicked()
    {
        ChangeControlScheme("slower");
    }

    public void OnSlowestClicked()
    {
        ChangeControlScheme("slowest");
    }

    public void OnFlappyStyleClicked()
    {
        ChangeControlScheme("flappyStyle");
    }

    private void ChangeControlScheme(string scheme)
    {
        GA.API.Design.NewEvent("Game:Settings:Controls:" + scheme);
        // Replaces the whole controls node with the chosen entry, so the label below reads its id
        // from the new entry.
        playerData.controls = DictionaryManager.Instance.Get("Controls")["data"][scheme];
        labelControlScheme.text = "Control Scheme: " + (string)playerData.controls["id"];
        GameStateManager.GetInstance().SaveData();
    }
}
