/*
 * Icon for a trait or token on the map. A click shows a trait tooltip, the token menu or a token
 * selection. Without a controller it plays a Show or Hide animation instead. Vanish starts a
 * countdown, and Update feeds the animator the fraction of that time left.
 */
using UnityEngine;
using UnityUtils;

public class TraitSelector : MonoBehaviour {

	public JSONNode TraitJSON;
  public MapSceneController controller;

  public SpriteRenderer iconRenderer;
  public UILabel labelQuantity;
  public string tokenId;
  public Player player;
  public GameObject playerSelector;

  public string PropertyId;

  private float initialTimer;
  private float timer;

  public void OnTraitClicked() {
    // Without a token id: a controller with trait data shows the tooltip, otherwise it opens the
    // token menu. A scale above 100 means the icon is shown, so it hides.
    if (string.IsNullOrEmpty(tokenId)) {
      if (controller != null) {
        controller.HideTokenMenu();

        if (TraitJSON != null) {
          controller.ShowTraitTooltip(TraitJSON, transform.position);
        } else {
          controller.ShowTokenMenu(this);
        }
      } else {
        if(transform.localScale.x > 100) {
          GetComponent<Animator>().SetTrigger("Hide");
        } else {
          GetComponent<Animator>().SetTrigger("Show");
        }
      }
    } else {
      controller.SelectToken(this);
    }
  }

  public bool Expires() {
    return (initialTimer > 0);
  }

  public bool IsExpired() {
    // Counts as expired slightly before zero, at 0.02 seconds left, and only after Vanish set a
    // positive timer.
    return (initialTimer > 0 && timer <= 0.02f);
  }

  public void Vanish(float timer) {
    initialTimer = timer;
    this.timer = timer;
  }

  public void Update() {
    if (this.timer > 0) {
      timer -= Time.deltaTime;
      GetComponent<Animator>().SetFloat("TimeLeft", timer / initialTimer);
    }
  }
}
