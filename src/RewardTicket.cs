/*
 * Drives one reward ticket's look. Reset looks up the child icons, price text and check mark by
 * name and restores a default state; the other methods switch the background sprite or show one
 * icon. Reset must run before any other method, because it is the only place those child
 * references are assigned.
 */
using DarkTonic.MasterAudio;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class RewardTicket : MonoBehaviour
{
    /// <summary>
    /// script to control chekUp tipe and size
    /// </summary>
    /// 
    GameObject smalCoinsIcone;
    GameObject smalOskarIcone;
   
    GameObject smalCostimIcone;
    public GameObject backgroundSheet;
    Text priceText;
    GameObject checkUp;
    
    public Sprite collectedReward;
    public Sprite presentReward;
    public Sprite nextReward;






    /// <summary>
    /// Default state: coin icon shown, the other two icons hidden, next-reward background, a fixed
    /// price text and the check mark hidden.
    /// </summary>
    public void Reset()
    {
        smalCoinsIcone = this.gameObject.transform.FindChild("SmallCoinIcon").gameObject;
        smalCoinsIcone.SetActive(true);

        smalOskarIcone = this.gameObject.transform.FindChild("SmallOskarIcon").gameObject;
        smalOskarIcone.SetActive(false);

        smalCostimIcone = this.gameObject.transform.FindChild("SmallCostimIcon").gameObject;
        smalCostimIcone.SetActive(false);

        backgroundSheet.GetComponent<Image>().sprite = nextReward;

        priceText = this.gameObject.transform.FindChild("PriceText").GetComponent<Text>();
        priceText.text = "x1000";

        checkUp = this.gameObject.transform.FindChild("CheckUp").gameObject;
        checkUp.SetActive(false);     
    }
    /// <summary>
    /// Claimed state: collected background with the check mark visible.
    /// </summary>
    public void TicketCollected()
    {
        backgroundSheet.GetComponent<Image>().sprite = collectedReward;
        checkUp.SetActive(true);
    }
    public void NextRewardToCollect()
    {
        backgroundSheet.GetComponent<Image>().sprite = presentReward;
    }
    /// <summary>
    /// Each state setter shows exactly one of the three icons, writes the amount after "x " (for
    /// example, 500 gives "x 500") and hides the check mark.
    /// </summary>
    public void SetCoinTicketState(int amount)
    {
        smalCoinsIcone.SetActive(true);

        smalOskarIcone.SetActive(false);

        smalCostimIcone.SetActive(false);

        priceText.text = "x " + amount;

        checkUp.SetActive(false);
    }
    public void SetOskarTicketState(int amount)
    {
        smalCoinsIcone.SetActive(false);

        smalOskarIcone.SetActive(true);

        smalCostimIcone.SetActive(false);

        priceText.text = "x " + amount;

        checkUp.SetActive(false);
    }

    /// <summary>
    /// Item rewards have no amount, so the price text is emptied.
    /// </summary>
    public void SetCostimTicketState(){

        smalCoinsIcone.SetActive(false);

        smalOskarIcone.SetActive(false);

        smalCostimIcone.SetActive(true);

        priceText.text = "";

        checkUp.SetActive(false);
    }
}
