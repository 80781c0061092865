namespace TabTale.Views
{
    using System.Collections.Generic;
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// "PrizeList/ViewPrizes": a box's prizes in rows of four common, three special and three rare, the jackpot,
    /// and the icons the prizes name (sprites looked up by name).
    /// </summary>
    internal static class PrizeListView
    {
        internal static GameObject Build()
        {
            GameObject root = new GameObject("ViewPrizes");
            PrizeList list = root.AddComponent<PrizeList>();
            list.spritesTemplate = new List<Sprite> { MetaUi.Art("PrizeCoins"), MetaUi.Art("PrizeEdgars"), MetaUi.Art("PrizeCharacter") };
            RectTransform canvas = MetaUi.Canvas("Canvas", root.transform);
            MetaUi.Label("PrizesTitle", canvas, "Prizes");
            list.jackpotAmount = MetaUi.Label("JackpotAmount", canvas, string.Empty);
            list.jackpotDesc = MetaUi.Label("JackpotDescription", canvas, string.Empty);
            list.commonItems = Rows("Common", 4, canvas);
            list.specialItems = Rows("Special", 3, canvas);
            list.rareItems = Rows("Rare", 3, canvas);
            MetaUi.Button("ClosePrizesButton", canvas, "Close", list.ClosePrizeListView);
            return root;
        }

        private static PrizeListItem[] Rows(string tier, int count, Transform parent)
        {
            PrizeListItem[] rows = new PrizeListItem[count];
            for (int i = 0; i < count; i++)
            {
                RectTransform row = MetaUi.Rect(tier + "Row" + (i + 1), parent, Vector2.zero, new Vector2(800f, 100f));
                rows[i] = new PrizeListItem { root = row, icon = MetaUi.Picture("Icon", row, "prize_icon"), text = MetaUi.Label(tier + (i + 1), row, string.Empty) };
            }
            return rows;
        }
    }
}
