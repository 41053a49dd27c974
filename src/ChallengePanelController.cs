/*
 * Starts the challenge whose Id is set on this panel. It builds a Challenge from that entry of the
 * Challenges dictionary and stores it as the selected challenge. It generates a player from the
 * required trait ids and copies any required stage. It then logs an analytics event and loads the
 * Game scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengePanelController : MonoBehaviour
{
	public string Id;
	public UILabel labelChallengeName;
	public UILabel labelChallengeDescription;
	public UILabel labelChallengeEvolutionSuggestions;
	public UILabel labelChallengeRewardCash;

	public void OnGoClicked()
	{
		Challenge challenge = new Challenge(DictionaryManager.Instance.Get("Challenges")["data"][Id]);

		GameStateManager.GetInstance().SelectedChallenge = challenge;

		List<string> traits = new List<string>();

		if (challenge.Info["requirements"] != null) {
			if (challenge.Info["requirements"]["traits"] != null) {
				foreach (JSONNode node in challenge.Info["requirements"]["traits"].Childs) {
					traits.Add((string) node["id"]);
				}
			}

			if (challenge.Info["requirements"]["stage"] != null) {
				// When set, this stage node replaces the normal Levels list as the source of the
				// starting level in the game scene.
				challenge.Stage = challenge.Info["requirements"]["stage"];
			}
		}

		GameStateManager.GetInstance().SelectedPlayer = PlayerFactory.GeneratePlayer(traits);

		GA.API.Design.NewEvent("Game:Challenge:ChallengeStart:" + Id);

		Application.LoadLevel("Game");
	}
}
