/*
 * Inventory icon for an evolution, perk or token. A click opens the matching controller popup,
 * chosen by dataType, and passes this icon along. Other dataType values do nothing.
 */
using System;
using UnityEngine;
using UnityUtils;

public class PropertyIconSelector : MonoBehaviour {
  public string dataType;
  public JSONNode data;
  public UILabel labelLevel;
  public SpriteRenderer iconRenderer;
  public GameObject xMark;
  public InventorySceneController Controller;
  
  /// <summary>
  /// Shows the X mark when the upgrade cost exceeds cash plus premium cash combined. This method
  /// never hides it again.
  /// </summary>
  public void DisplayXMark() {
    int cost = Controller.GetUpgradeCost(data);
    PlayerData playerData = GameStateManager.GetInstance().PlayerData;

    if (cost > playerData.cash + playerData.premiumCash) {
      xMark.SetActive(true);
    }
  }

  private void OnClick() {
    if (dataType.Equals("evolution")) {
      Controller.OpenEvolutionPopup(data, this);
    } else if (dataType.Equals("perk")) {
      Controller.OpenPerkPopup(data, this);
    } else if (dataType.Equals("token")) {
      Controller.OpenTokenPopup(data, this);
    }
  }
}
