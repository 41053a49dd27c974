/*
 * Tab button that starts the controller's coroutine for its evolutionType. The value "normal" or
 * "resistance" shows evolutions, "perks" shows perks and "tokens" shows tokens. Any other value
 * does nothing on click.
 */
using System;
using UnityEngine;
using UnityUtils;

public class EvolutionTabSelector : MonoBehaviour {

  public string evolutionType;
  public InventorySceneController Controller;

  private void OnClick() {
    if (evolutionType.Equals("normal") || evolutionType.Equals("resistance")) {
      StartCoroutine(Controller.ShowEvolutions(evolutionType));
    } else if (evolutionType.Equals("perks")) {
      StartCoroutine(Controller.ShowPerks());
    } else if (evolutionType.Equals("tokens")) {
      StartCoroutine(Controller.ShowTokens());
    }
  }
}
