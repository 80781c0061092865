/*
 * When this view starts, it checks whether any item in use has category "char". If none does, it
 * asks the popup manager to show it, and Show opens the initial character-select screen.
 * Destroying the view removes it from the popup manager.
 */
using System.Collections.Generic;
using TabTale;
using UnityEngine;


namespace TabTale.RunnerCore.HollywoodRush
{
    public class CheckIsThereDefaultCharacter : GameView, IPopupable
    {
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public PopUpManager popUpManager { get; set; }

        List<ItemData> items;
        
        protected override void Start()
        {
            base.Start();

            if (!PlayerContainDefaultChar())
            {
                popUpManager.RequestToShow(this);
            }
        }

        public bool PlayerContainDefaultChar()
        {
            // Reloaded on every call. An empty list returns false, which leads Start to request
            // the popup.
            items = inventoryStateModel.GetItemsInUse();
            int itemsMaxCount = items.Count;
            for (int i = 0; i < itemsMaxCount; i++)
            {
                if (items[i].category == "char")
                {
                    return true;
                }
            }
            return false;
            
        }

        public void Show()
        {

            InitialCharacterSelect.CreateCharSelectScreen();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes this view from the popup manager once the view is destroyed.
            popUpManager.Remove(this);
        }

    }
}
