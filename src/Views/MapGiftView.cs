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
            RectTransform root = MetaUi.Rect("MapGift", parent, Vector2.zero, new Vector2(220f, 220f));
            GiftButton gift = root.gameObject.AddComponent<GiftButton>();
            gift.easeType = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f));
            gift.gift = MetaUi.Button("GiftButton", root, null, gift.GiveGift);
            gift.iconActive = MetaUi.Picture("GiftIconActive", gift.gift.transform, "gift_active");
            gift.iconInActive = MetaUi.Picture("GiftIconInactive", gift.gift.transform, "gift_inactive");
            gift.shine = MetaUi.Picture("GiftShine", gift.gift.transform, "gift_shine");
            gift.freeText = MetaUi.Label("GiftFreeIn", root, "Free gift in");
            gift.giftCounter = MetaUi.Label("GiftCounter", root, string.Empty);
            gift.freeLabel = MetaUi.Label("GiftFree", root, "Free gift!");
            return gift;
        }
    }
}
