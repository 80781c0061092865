using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Linq;

using TabTale;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class StoreListItem : ListItem
    {
        [Header("Data")]
        public Image background;
        public Image icon;
        public Text description;
        public GameObject popularFlag;
        public Text price;
        public Text priceDisabled;
		public string amount;
		public string localizedPrice;
        public Image buttonEnabled;
        public Image buttonDisabled;
        public GameObject buttonUnlock;

		public ItemGroupConfigData itemGroupConfigData;
		public List<ItemConfigData> groupItems = new List<ItemConfigData>();

		void Start()
		{
			Enable();
		}

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.I))
			{
				Enable();
			}
			
			if (Input.GetKeyDown(KeyCode.O))
			{
				Disable();
			}
		}

        public override void Populate()
        {
			GenericPropertyData data;
			int size = itemConfigData.properties.Count;
          
            for(int i = 0 ; i < size ; i++)
            {
              data = itemConfigData.properties[i];
                
                switch(data.id)
                {
                    case "order":
                        int.TryParse(data.value, out order);
                        break;

                    case "icon":
                        icon.sprite = LookMapper.instance.GetImage(data.value);
                        break;
                    
                    default:
                        break;
                }
            }

			// Default case
			// We want to display how many coins/edgars we're getting
			if (itemConfigData.itemType != ItemType.PackCost)
			{
				amount = itemConfigData.quantity.ToString();

				if (itemConfigData.itemTypeKey == Currency.Type.SOFT.ToString())
				{
					description.text = "Buy " + FormatUtility.GetCommaFormatedPrice(amount) + " coins!";
					background.sprite = LookMapper.instance.GetImage(LookMapper.ImageType.PurpleBackground);
				}
				else
				{
					description.text = FormatUtility.GetCommaFormatedPrice(amount) + " Edgars!";
					background.sprite = LookMapper.instance.GetImage(LookMapper.ImageType.YellowBackground);
				}
			}
			// For Starter pack, if we're getting more than 1 item, we need to list them out
			else
			{
				string desc = "Get ";
				// Joins pack items into a readable list: " and " goes before the last item and ",
				// " between the others. For example, three items give "Get 100 Coins, 5 Edgars and
				// 200 Coins!". An empty group gives "Get !".
				for (int j = 0; j < groupItems.Count; j++)
				{
					desc += groupItems[j].quantity + " " + (groupItems[j].itemTypeKey == Currency.Type.SOFT.ToString() ? "Coins" : "Edgars");
					if (j <= (groupItems.Count - 1))
					{
						if (j == (groupItems.Count - 2))
						{
							desc += " and ";
						}
						else if (j < (groupItems.Count - 2))
						{
							desc += ", ";
						}
					}
				}

				description.text = desc + "!";
	
				background.sprite = LookMapper.instance.GetImage(LookMapper.ImageType.YellowBackground);
			}


			// The flag shows whenever a "popular" property exists, whatever its value.
			GenericPropertyData popularProperty = itemConfigData.properties.FirstOrDefault (r => r.id == "popular");
			popularFlag.SetActive (popularProperty == null ? false : true);

			price.text = localizedPrice;
			priceDisabled.text = localizedPrice;
		}
		
		public override void Enable()
		{
			base.Enable();
			// The enabled flag is read after the base call has changed it, so exactly one of the
			// two button images is shown.
			buttonEnabled.gameObject.SetActive(enabled);
			buttonDisabled.gameObject.SetActive(!enabled);
		}
		
		public override void Disable()
		{
			base.Disable();
			buttonEnabled.gameObject.SetActive(enabled);
			buttonDisabled.gameObject.SetActive(!enabled);
		}
	}
}
