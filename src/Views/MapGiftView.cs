namespace TabTale.Views
{
    using TabTale.RunnerCore.HollywoodRush;
    using UnityEngine;

    /// <summary>
    /// The map's timed free gift (GiftButton): "GiftButton" opens the gift once the timer has run out; until then
    /// "GiftCounter" counts down under "GiftFreeIn", and "GiftFree" shows when it is ready.
    /// </summary>
    public static class MapGiftView
    {
        public static GiftButton Build(Transform parent)
        {
            RectTransform root = MapUi.Rect("MapGift", parent, Vector2.zero, new Vector2(220f, 220f));
            GiftButton gift = root.gameObject.AddComponent<GiftButton>();
            gift.easeType = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f));
            gift.gift = MapUi.Button("GiftButton", root, null, gift.GiveGift, art: "button");
            gift.iconActive = MapUi.Picture("GiftIconActive", gift.gift.transform, "gift_active");
            gift.iconInActive = MapUi.Picture("GiftIconInactive", gift.gift.transform, "gift_inactive");
            gift.shine = MapUi.Picture("GiftShine", gift.gift.transform, "gift_shine");
            gift.freeText = MapUi.Label("GiftFreeIn", root, "Free gift in");
            gift.giftCounter = MapUi.Label("GiftCounter", root, string.Empty);
            gift.freeLabel = MapUi.Label("GiftFree", root, "Free gift!");
            return gift;
        }
    }
}
