/*
 * Builds the challenge selection screen with one numbered button per entry in the Challenges data.
 * Each button holds its node and a reference back to this controller, and the grid lays them out.
 * Clicking a button calls ShowChallengeInfo, which fills the shared info panel with name,
 * completion mark, description, suggested evolutions and reward. It also sets the panel's Id, so
 * the panel's Go button starts that challenge.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengesSceneController : MonoBehaviour
{
	public ChallengePanelController panelControllerPrefab;
	public ChallengeNumberPanelController challengeNumberPanelPrefab;
	public UITable challengesTable;
	public UIGrid uiGrid;

	public ChallengePanelController infoPanel;

	public void Start()
	{
		JSONNode challenges = DictionaryManager.Instance.Get("Challenges")["data"];
		// Numbers start at 1 and follow the dictionary's child order, so the third entry is
		// labelled 3.
		int counter = 1;
		foreach (JSONNode node in challenges.Childs) {
			ChallengeNumberPanelController panel = (ChallengeNumberPanelController) GameObject.Instantiate(challengeNumberPanelPrefab, transform.position, Quaternion.identity);
			panel.gameObject.transform.parent = uiGrid.gameObject.transform;
			// Reparenting keeps world scale, so the x/y scale is forced back to 1 to show buttons
			// at prefab size inside the grid.
			panel.gameObject.transform.localScale = new Vector3(1.0f, 1.0f);
			panel.labelChallengeNo.text = counter.ToString();
			panel.Info = node;
			panel.controller = this;
			counter++;
		}
		uiGrid.Reposition();
	}

	public void ShowChallengeInfo(JSONNode challengeInfo)
	{
		// kinda bold to do this here
		PlayerData playerData = GameStateManager.GetInstance().PlayerData;
		float completion = playerData.GetChallengeCompletion(challengeInfo["id"]);
		// A completion of 1 or more marks the challenge done: 1.0 appends " (COMPLETED)" to the
		// name, while 0.5 appends nothing.
		string completed = completion >= 1 ? " (COMPLETED)" : string.Empty;

		GA.API.Design.NewEvent("Game:Challenge:ChallengeClicked:" + (string) challengeInfo["id"]);

		infoPanel.Id = challengeInfo["id"];
		infoPanel.labelChallengeName.text = (string) challengeInfo["id"] + completed;
		infoPanel.labelChallengeDescription.text = challengeInfo["description"]["en"];

		List<string> evolutions = new List<string>();

		foreach (JSONNode node in challengeInfo["suggestedEvolutions"].Childs) {
			evolutions.Add(node);
		}

		infoPanel.labelChallengeEvolutionSuggestions.text = string.Join(", ", evolutions.ToArray());

		// Each reward overwrites the label, so with several rewards only the last one's amount is
		// shown.
		foreach (JSONNode node in challengeInfo["rewards"].Childs) {
			infoPanel.labelChallengeRewardCash.text = node["amount"];
		}

		infoPanel.gameObject.SetActive(true);
	}

	public void OnBackClicked()
	{
		GA.API.Design.NewEvent("Game:Challenge:BackClicked");

		Application.LoadLevel("Map");
	}
}
