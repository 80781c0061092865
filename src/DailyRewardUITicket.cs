/*
 * Fills a grid of reward tickets from the daily-reward config: each entry's first reward sets its
 * ticket's icon and amount, claimed tickets are marked collected, and the next one is highlighted.
 * Start's order matters. Tickets are reset first, because reset is where they look up their child
 * objects, and only then does the reward list configure them. The claimed-day history is read only
 * after the service updates the consecutive status. The reward behind the highlighted ticket is
 * kept in a static field.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardUITicket : GameView
{
    
    /// <summary>
    /// script for ticket grid at Daily reward panel
    /// </summary>
    /// 

    public RewardTicket[] rewardGrid;
    
    /// <summary>
    /// Claimed reward indices; only the count is used here.
    /// </summary>
    List < int > dayspass;


    string dailyRewardConfigID = "dailyReward";

    List<GameElementData> rewardsLocal = new List<GameElementData>();

    public static GameElementData todayRewardForCollect;



    [Inject]
    public RewardService rewardService { get; set; }


    protected override void Start()
    {
        base.Start();
        RestratTickets(); // clear all ticket images towards collectedReward

        GetAndSetRewardList(); //get new reward list

        rewardService.UpdateConsecutiveStatus(dailyRewardConfigID);
        dayspass = rewardService.rewardStateModel.GetRewardIndexHistory(dailyRewardConfigID);
        // get number of claimed rewards
        SetCollectedRewards(dayspass);

        SetPresentReward(dayspass);
    }

    /// <summary>
    /// With 0 to 9 claims, that many tickets from the start are marked; beyond 9 every ticket in
    /// the grid is marked. For example, 4 claims marks tickets 0 to 3.
    /// </summary>
    void SetCollectedRewards(List<int> days)
    {
        if (days.Count <= 9)
        {
            if (days.Count != 0)
            {
                for (int i = days.Count, j = 0; j < i; j++)
                {
                    rewardGrid[j].TicketCollected();
                }
            }
        }
        else
        {
            for (int i = rewardGrid.Length, j = 0; j < i; j++)
            {
                rewardGrid[j].TicketCollected();
            }
        } 
    }

    /// <summary>
    /// Highlights the ticket whose index equals the claim count, capped at 9; for example, 3 claims
    /// highlights ticket 3 and 12 claims highlights ticket 9.
    /// </summary>
    void SetPresentReward(List<int> days){
        if (days.Count < 9)
        {
            rewardGrid[days.Count].NextRewardToCollect();

            todayRewardForCollect = rewardsLocal[days.Count];
        }
        else{
            rewardGrid[9].NextRewardToCollect();
            todayRewardForCollect = rewardsLocal[9];
        }
    }

    void RestratTickets()
    {
        for (int i = rewardGrid.Length, j = 0; j < i; j++)
        {
            rewardGrid[j].Reset();
        }
    }


    void GetAndSetRewardList()
    {
        List<RewardItemConfigData> localConfigList = rewardService.RewardsList(dailyRewardConfigID);

        for (int i = localConfigList.Count, j = 0; j < i; j++)
        {
            SetTicketsState(j, localConfigList[j]);
        }
    }


    void SetTicketsState(int index, RewardItemConfigData element)
    {
       
        // Only each entry's first reward is kept and shown, and entries are added in config order,
        // so an index into rewardsLocal matches the ticket index.
        rewardsLocal.Add(element.rewards[0]);

        if (element.rewards[0].type == GameElementType.Virtual)
        {
            if (element.rewards[0].key == "SOFT")
            {
                rewardGrid[index].SetCoinTicketState(element.rewards[0].value);
            }
            else if (element.rewards[0].key == "HARD")
            {
                rewardGrid[index].SetOskarTicketState(element.rewards[0].value);
            }
        }
        if (element.rewards[0].type == GameElementType.Item)
        {
            rewardGrid[index].SetCostimTicketState();
        }
    }
}
