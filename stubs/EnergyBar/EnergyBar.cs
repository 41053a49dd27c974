// Stand-in for the Energy Bar Toolkit plug-in (namespace Mad, EnergyBar): a bar's fill value from 0 to 1.
using UnityEngine;

namespace Mad {}

public class EnergyBar : MonoBehaviour {
	public float ValueF;
}
