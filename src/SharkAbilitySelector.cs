/*
 * A click forwards its ability id to the shark panel controller.
 */
using UnityEngine;

public class SharkAbilitySelector : MonoBehaviour {

  public string abilityId;
  public PanelSharkController controller;

  public void OnClick() {
    controller.SelectAbility(abilityId);
  }

}
