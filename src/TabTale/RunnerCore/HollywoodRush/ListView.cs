/*
 * Lays out a vertical list. GetListViewSizeY adds every item's height plus one itemSpacing per
 * gap, so three 100-high items with spacing 10 measure 320. UpdateListSizeY caches that total, and
 * ScrollTo moves rootPanel's local y.
 */
using UnityEngine;
using TabTale;
using System.Collections.Generic;

namespace TabTale.RunnerCore.HollywoodRush
{
	[System.Serializable]
	public class ListView
	{
		public RectTransform rootPanel;
	
		public float listSizeY;
		public float topBorder = 400;
		public float botBorder = 890;
				
		public float itemSpacing = 10;

		public List<ListItem> items = new List<ListItem>();

		public ListView()
		{
		}


		public void UpdateListSizeY()
		{
			listSizeY = GetListViewSizeY();
		}

		public float GetListViewSizeY()
		{
			float size = 0;
			int count = items.Count;

			for(int i = 0; i < count; i++)
			{
				size += items[i].transform.GetHeight();
			}

			// spacing between >_<
			if(count > 1)
			{
				size += (count - 1) * itemSpacing;
			}	

			return size;
		}

		public void ScrollTo(float height)
		{
			Vector3 p = rootPanel.localPosition;
			// Only y changes; x and z keep their current local values.
			p.y = height;
			rootPanel.localPosition = p;
		}
	}
}
