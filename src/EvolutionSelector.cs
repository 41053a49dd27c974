/*
 * MonoBehaviour holding one evolution's JSON node and its inventory scene controller.
 */
using UnityEngine;
using UnityUtils;

public class EvolutionSelector : MonoBehaviour {

  public JSONNode Evolution;
  public InventorySceneController Controller;

  private void OnClick() {
    
  }
}
