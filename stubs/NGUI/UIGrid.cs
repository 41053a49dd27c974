// Stand-in for NGUI's UIGrid: lays its active children out in cells, maxPerLine to a row (0: one row).
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 1, cellHeight = 1;
	public int maxPerLine = 0;

	public void Reposition() {
		int i = 0;
		foreach (Transform t in transform) {
			if (!t.gameObject.activeSelf) continue;
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
			i++;
		}
	}
}
