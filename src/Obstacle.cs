/*
 * Reloads the Game scene when a shark-tagged collider enters its trigger.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

  void Start() {
    
  }

  void Update() {

  }

  void OnTriggerEnter(Collider collider) {
    if (collider.tag == "shark") {
      Application.LoadLevel("Game");
    }
  }
}
