namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "DailyReward/DailyRewardPanel": the ten-ticket grid (DailyRewardUITicket over RewardTicket cells, whose
    /// children are found by name; the icons are labels here) and the collect and double buttons (DailyRewardButton).
    /// </summary>
    internal static class DailyRewardPanelView
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("DailyRewardPanel");
            RectTransform canvas = MetaUi.Canvas("Canvas", root.transform);
            MetaUi.Label("DailyRewardTitle", canvas, "Daily Reward");

            RectTransform grid = MetaUi.Rect("Tickets", canvas, new Vector2(0f, 200f), new Vector2(1000f, 800f));
            DailyRewardUITicket tickets = grid.gameObject.AddComponent<DailyRewardUITicket>();
            tickets.rewardGrid = new RewardTicket[10];
            Sprite collected = MetaUi.Art("ticket_collected");
            Sprite present = MetaUi.Art("ticket_present");
            Sprite next = MetaUi.Art("ticket_next");
            for (int i = 0; i < 10; i++)
            {
                Vector2 place = new Vector2(-400f + 200f * (i % 5), 200f - 400f * (i / 5));
                RectTransform cell = MetaUi.Rect("Day" + (i + 1), grid, place, new Vector2(180f, 360f));
                RewardTicket ticket = cell.gameObject.AddComponent<RewardTicket>();
                ticket.backgroundSheet = MetaUi.Picture("Sheet", cell, "ticket_next").gameObject;
                ticket.collectedReward = collected;
                ticket.presentReward = present;
                ticket.nextReward = next;
                MetaUi.Label("SmallCoinIcon", cell, "coins");
                MetaUi.Label("SmallOskarIcon", cell, "Edgars");
                MetaUi.Label("SmallCostimIcon", cell, "costume");
                MetaUi.Label("PriceText", cell, string.Empty);
                MetaUi.Hide(MetaUi.Label("CheckUp", cell, "collected").gameObject);
                tickets.rewardGrid[i] = ticket;
            }

            DailyRewardButton buttons = canvas.gameObject.AddComponent<DailyRewardButton>();
            buttons.gridReward = tickets;
            MetaUi.Button("CollectButton", canvas, "Collect", buttons.OnGetButtonClick);
            buttons.dubleBtn = MetaUi.Button("DailyDoubleButton", canvas, "Double it! (video)", buttons.OnDoubleButtonClick);
            return root;
        }
    }
}
