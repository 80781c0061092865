/*
 * Builds the daily reward panel in code and returns an unparented root. The root holds a canvas
 * with a title, a grid component that owns ten ticket cells, and a button component that is given
 * that same grid. The three ticket-state sprites are loaded once before the loop and shared by all
 * ten tickets.
 */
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
            RectTransform canvas = MapUi.Canvas("Canvas", root.transform);
            MapUi.Label("DailyRewardTitle", canvas, "Daily Reward");

            RectTransform grid = MapUi.Rect("Tickets", canvas, new Vector2(0f, 200f), new Vector2(1000f, 800f));
            DailyRewardUITicket tickets = grid.gameObject.AddComponent<DailyRewardUITicket>();
            tickets.rewardGrid = new RewardTicket[10];
            Sprite collected = MapUi.Art("ticket_collected");
            Sprite present = MapUi.Art("ticket_present");
            Sprite next = MapUi.Art("ticket_next");
            for (int i = 0; i < 10; i++)
            {
                // Two rows of five, 200 apart across and 400 apart down, using integer division
                // for the row: day 1 (i=0) sits at (-400, 200), day 5 (i=4) at (400, 200), and day
                // 6 (i=5) at (-400, -200).
                Vector2 place = new Vector2(-400f + 200f * (i % 5), 200f - 400f * (i / 5));
                RectTransform cell = MapUi.Rect("Day" + (i + 1), grid, place, new Vector2(180f, 360f));
                RewardTicket ticket = cell.gameObject.AddComponent<RewardTicket>();
                // The sheet starts with the ticket_next art, the same art that is loaded into
                // nextReward.
                ticket.backgroundSheet = MapUi.Picture("Sheet", cell, "ticket_next").gameObject;
                ticket.collectedReward = collected;
                ticket.presentReward = present;
                ticket.nextReward = next;
                MapUi.Label("SmallCoinIcon", cell, "coins");
                MapUi.Label("SmallOskarIcon", cell, "Edgars");
                MapUi.Label("SmallCostimIcon", cell, "costume");
                MapUi.Label("PriceText", cell, string.Empty);
                // Only the collected mark is built hidden, and its reference is not kept in a
                // field.
                MapUi.Hide(MapUi.Label("CheckUp", cell, "collected").gameObject);
                // Cells fill rewardGrid in day order, so index i holds day i+1.
                tickets.rewardGrid[i] = ticket;
            }

            DailyRewardButton buttons = canvas.gameObject.AddComponent<DailyRewardButton>();
            // The buttons get the same grid component that the cells were stored in.
            buttons.gridReward = tickets;
            MapUi.Button("CollectButton", canvas, "Collect", buttons.OnGetButtonClick, art: "button");
            // Only the double button is kept in a field; the collect button is reached only
            // through its click handler.
            buttons.dubleBtn = MapUi.Button("DailyDoubleButton", canvas, "Double it! (video)", buttons.OnDoubleButtonClick, art: "button");
            return root;
        }
    }
}
