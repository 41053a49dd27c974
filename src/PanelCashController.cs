/*
 * Shows the player's regular and premium cash from the shared PlayerData; UpdateCash refreshes
 * both labels and runs once at Start.
 */
using UnityEngine;

public class PanelCashController : MonoBehaviour {
	public UILabel LabelCash;
	public UILabel LabelPremiumCash;

	public void Start()
	{
		UpdateCash();
	}

	public void UpdateCash()
	{
		PlayerData data = GameStateManager.GetInstance().PlayerData;
		LabelCash.text = data.cash.ToString();
		LabelPremiumCash.text = data.premiumCash.ToString();
	}
}
