/*
 * A numbered challenge button that passes its stored challenge data to the scene controller when
 * clicked.
 */
using UnityEngine;

public class ChallengeNumberPanelController : MonoBehaviour
{
	public JSONNode Info;
	public UILabel labelChallengeNo;
	public ChallengesSceneController controller;

	public void OnClicked()
	{
		controller.ShowChallengeInfo(Info);
	}
}
