// Stand-in for NGUI's UITable: lays its active children out like UIGrid, in one column.
public class UITable : UIGrid {
	public UITable() { maxPerLine = 1; }
}
