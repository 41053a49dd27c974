/*
 * Shows the selected challenge's goal image and keeps the label at progress over goal, starting at
 * "0/goal" and rewritten every frame from the challenge read once in Start.
 */
using System;
using UnityEngine;

public class ChallengeGoalPanelController : MonoBehaviour
{
	public SpriteRenderer image;
	public UILabel label;

	Challenge challenge;

	public void SetGoalImage(JSONNode goal)
	{
		image.sprite = Resources.Load<Sprite>("Sprites/" + (string) goal["displayImage"]);
	}

	public void Start()
	{
		challenge = GameStateManager.GetInstance().SelectedChallenge;
		if (challenge != null) {
			SetGoalImage(challenge.Info["goal"]);
			label.text = "0/" + challenge.Goal;
		}
	}

	void Update()
	{
		label.text = challenge.Progress + "/" + challenge.Goal;
	}
}
