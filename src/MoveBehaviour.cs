/*
 * Moves its object each frame by direction times speed and destroys it once y drops below -0.75.
 */
using UnityEngine;

class MoveBehaviour : MonoBehaviour
{
	public float speed;
	public Vector3 direction;
		
	void Update ()
	{
		var pos = transform.position;
		transform.position = new Vector3(pos.x + direction.x * speed, pos.y + direction.y * speed, pos.z + direction.z * speed);
			
		if (transform.position.y < -0.75) {
			Destroy (gameObject);
		}
	}
}
