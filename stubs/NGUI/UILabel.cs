// Stand-in for NGUI's UILabel: a text widget.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}
