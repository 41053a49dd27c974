// Stand-in for the EMTransition plug-in: an on-screen transition; playing it shows nothing here.
using UnityEngine;

public class EMTransition : MonoBehaviour {
	public void Play() {}
}
