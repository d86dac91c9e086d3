using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Sits above a scrolling grid: puts items into the grid at a place in the list and sizes the
	/// grid to its rows, so the ScrollRect scrolls over all of them.
	/// </summary>
	public class CCScrollControl : MonoBehaviour
	{
		public GridLayoutGroup m_Grid;

		private GridLayoutGroup Grid
		{
			get
			{
				if (m_Grid == null)
					m_Grid = GetComponentInChildren<GridLayoutGroup>();
				return m_Grid;
			}
		}

		public void Insert(GameObject pItem, int pIndex)
		{
			Transform tGrid = Grid.transform;
			pItem.transform.SetParent(tGrid);
			if (pIndex < tGrid.childCount - 1)
				pItem.transform.SetSiblingIndex(pIndex < 0 ? 0 : pIndex);
		}

		/// <summary>
		/// Rows are the items over the grid's column count, rounded up: 7 items in 3 columns at cell
		/// height 200 and spacing 20 give 3 * 200 + 2 * 20 = 640.
		/// </summary>
		public void UpdateGrid()
		{
			GridLayoutGroup tGrid = Grid;
			int tColumns = tGrid.constraintCount > 0 ? tGrid.constraintCount : 1;
			int tRows = Mathf.CeilToInt((float)tGrid.transform.childCount / tColumns);
			float tHeight = tRows > 0 ? tRows * tGrid.cellSize.y + (tRows - 1) * tGrid.spacing.y : 0f;
			tGrid.GetComponent<RectTransform>().SetHeight(tHeight);
		}
	}
}
