/*
 * A game view that receives match, inventory, item-config and match-end dependencies by injection.
 * On Start it walks the list of items currently in use.
 */
using UnityEngine;

using System.Collections.Generic;

namespace TabTale.GsdkTestApp
{
    public class PlayerView : GameView
    {
       	[Inject]
		public MatchStateModel matchStateModel { get; set; }
       	[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }
		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }
		[Inject]
		public MatchEndSignal matchEndSignal{get; set;}
		
		void Start()
		{
		    List<ItemData> itemsInUse = inventoryStateModel.GetItemsInUse();
		    for (int i = 0, l = itemsInUse.Count; i < l; i++) {
		        ItemData item = itemsInUse[i];
		    }
		}
	}
}
