/*
 * Relays 2D trigger entries to the parent shark. TriggerCollision is called once for each collider
 * entry on the touched object whose tag matches tagName, so one contact can fire several triggers.
 */
using UnityEngine;
using UnityUtils;

public class SharkCollider : MonoBehaviour {

  public Shark parent;
  public string tagName;

  private void OnTriggerEnter2D(Collider2D col) {
    GenericObject genericObject = col.gameObject.GetComponent<GenericObject>();

    if (genericObject == null) {
      return;
    }

    foreach(JSONNode collider in genericObject.Info["colliders"].Childs) {
      if ((string)collider["tag"] == tagName) {
        parent.TriggerCollision(genericObject, collider);
      }
    }
  }
}
