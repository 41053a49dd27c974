/*
 * Serializable bundle of label references for an evolution's name, description, levels, upgrade
 * costs and cash, plus the upgrade button. It holds no logic.
 */
using System;
using UnityEngine;
using UnityUtils;

[System.Serializable]
public class EvolutionInfoEditor {
  public UILabel EvolutionInfoName;
  public UILabel EvolutionInfoDescription;
  public UILabel EvolutionInfoLevel;
  public UILabel EvolutionInfoCurrentLevel;
  public UILabel EvolutionInfoNextLevel;
  public UILabel EvolutionInfoUpgradeCost;
  public UILabel EvolutionInfoUpgradeCostPremium;
  public UILabel EvolutionInfoCash;
  public UILabel EvolutionInfoPremiumCash;
  public GameObject EvolutionInfoUpgradeButton;
}
