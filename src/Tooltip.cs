/*
 * MonoBehaviour exposing one UILabel for tooltip text, with no logic.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour {

  public UILabel LabelTooltip;
}
