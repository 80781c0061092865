/*
 * Fills a list entry for a free coin reward from its configuration properties, and swaps between
 * an active button and a greyed image as the entry is enabled, disabled or claimed.
 */
using UnityEngine;
using UnityEngine.UI;


using TabTale;

public class FreeListItem : ListItem
{
	public Text description;

    public Text goldText;
    public Image icon;
    public string amount;
	
	public string link = "https://www.google.com";

    public Button buttonEnabled;
    public Image buttonDisabled;

	public override void Populate()
    {
        // Properties apply in list order, so the "OTHER" text includes the coin amount only if the
        // "amount" property comes earlier in the list.
        int size = itemConfigData.properties.Count;
        for(int i = 0 ; i < size ; i++)
        {
            GenericPropertyData propertyData = itemConfigData.properties[i];
            
            switch(propertyData.id)
            {
                case "order":
					// If the value is not a number, TryParse writes 0 into order.
					int.TryParse(propertyData.value, out order);
                    break;
                
                case "icon":
                    icon.sprite = LookMapper.instance.GetImage(propertyData.value);
                    break;
                
                case "amount":
                    amount = propertyData.value;
                    goldText.text = amount;
                    break;

				case "type":
					if (propertyData.value == "OTHER")
					{
						description.text = "Follow us and get " + amount + " coins!";
						break;
					}
                    break;
            }
        }
	}
	
	public override void Enable()
	{
		base.Enable();
		// The enabled flag is read after the base call has changed it, so exactly one of the two
		// button visuals is shown.
		buttonEnabled.gameObject.SetActive(enabled);
		buttonDisabled.gameObject.SetActive(!enabled);
	}
	
	public override void Disable()
	{
		base.Disable();
		buttonEnabled.gameObject.SetActive(enabled);
		buttonDisabled.gameObject.SetActive(!enabled);
	}
	
	public void Claim()
	{
		Disable();
	}
}
