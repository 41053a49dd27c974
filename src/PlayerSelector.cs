/*
 * Map-scene button for one player. SetPlayer and SetMapSceneController must be called before
 * SetGlow or a click. A click stores the player as selected and notifies the controller.
 */
using UnityEngine;

public class PlayerSelector : MonoBehaviour {

  public SpriteRenderer glow1;
  public SpriteRenderer glow2;

  private MapSceneController controller;
  private Player player;

  public void SetMapSceneController(MapSceneController controller) {
    this.controller = controller;
  }

  public void SetPlayer(Player player) {
    this.player = player;
  }

  /// <summary>
  /// Positive worth tints both glows green and negative worth tints them red. Zero worth leaves the
  /// colours unchanged.
  /// </summary>
  public void SetGlow() {
    if (player.GetWorth() > 0) {
      glow1.color = new Color(0.6f, 1f, 0.6f);
      glow2.color = glow1.color;
    } else if(player.GetWorth() < 0) {
      glow1.color = new Color(1f, 0.3f, 0.3f);
      glow2.color = glow1.color;
    }
  }

  public void OnClick() {
    GameStateManager.GetInstance().SelectedPlayer = player;
    controller.SelectPlayer();
  }
}
