// Stand-in for the Unity engine's built-in components and assets (UnityEngine): renderers, animator, audio, camera, 2D physics.
using System;

namespace UnityEngine {
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }
	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	// A sprite is one unit square, so the bounds are the transform's world position and scale.
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// There are no animation clips to play here: parameters and state changes have nothing to drive.
	public class Animator : Behaviour {
		public float speed { get; set; } = 1;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public void SetFloat(string name, float value) { }
		public void SetTrigger(string name) { }
		public void CrossFade(string stateName, float transitionDuration) { }
	}

	// There is no sound output here.
	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1;
		public void Play() { }
	}

	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 1.5f;
		public float aspect { get; set; } = 16f / 9;
		public static Camera main {
			get {
				foreach (GameObject g in Host.objs) {
					Camera c = g.Live ? g.GetComponent<Camera>() : null;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	// World shape: centre = position + center * lossyScale; rotation is ignored.
	public class Collider2D : Behaviour {
		public Vector2 center { get; set; }
		internal Vector2 Centre { get { return transform.position + Vector3.Scale(center, transform.lossyScale); } }
		internal virtual Vector2 Half { get { return Vector2.zero; } }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = new Vector2(1, 1);
		internal override Vector2 Half {
			get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) * 0.5f; }
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius { get; set; } = 0.5f;
		internal float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}
}
