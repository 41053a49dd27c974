/*
 * Holds a perk's data, its name, description and cost labels, and its inventory controller;
 * OnClicked takes no action.
 */
using UnityEngine;

public class PerkPanelController : MonoBehaviour
{
	public JSONNode PerkInfo;
	public UILabel LabelPerkName;
	public UILabel LabelPerkDescription;
	public UILabel LabelPerkCost;
	public InventorySceneController controller;

	public void OnClicked()
	{
	}
}
