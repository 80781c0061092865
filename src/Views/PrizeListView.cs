/*
 * Builds the prize list view in code. It puts a PrizeList on the root and adds a canvas with a
 * title, jackpot labels, three tiers of rows and a close button. Rows makes one rect per entry,
 * each with an icon and a text named by tier and a 1-based index.
 */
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
            // The template sprites are in this order: coins, Edgars, character.
            list.spritesTemplate = new List<Sprite> { MapUi.Art("PrizeCoins"), MapUi.Art("PrizeEdgars"), MapUi.Art("PrizeCharacter") };
            RectTransform canvas = MapUi.Canvas("Canvas", root.transform);
            MapUi.Label("PrizesTitle", canvas, "Prizes");
            list.jackpotAmount = MapUi.Label("JackpotAmount", canvas, string.Empty);
            list.jackpotDesc = MapUi.Label("JackpotDescription", canvas, string.Empty);
            list.commonItems = Rows("Common", 4, canvas);
            list.specialItems = Rows("Special", 3, canvas);
            list.rareItems = Rows("Rare", 3, canvas);
            MapUi.Button("ClosePrizesButton", canvas, "Close", list.ClosePrizeListView, art: "button");
            return root;
        }

        private static PrizeListItem[] Rows(string tier, int count, Transform parent)
        {
            PrizeListItem[] rows = new PrizeListItem[count];
            for (int i = 0; i < count; i++)
            {
                // Every row gets a zero position and an 800 by 100 size. For example, the third
                // special row is SpecialRow3, with a text named Special3.
                RectTransform row = MapUi.Rect(tier + "Row" + (i + 1), parent, Vector2.zero, new Vector2(800f, 100f));
                // PrizeListItem is a plain object, not a component, that holds the row, its icon
                // and its text.
                rows[i] = new PrizeListItem { root = row, icon = MapUi.Picture("Icon", row, "prize_icon"), text = MapUi.Label(tier + (i + 1), row, string.Empty) };
            }
            return rows;
        }
    }
}
