// Stand-in for NGUI's UIButton: a clickable widget (clicks reach the object's handlers as messages).
using UnityEngine;

public class UIButton : MonoBehaviour {
}
