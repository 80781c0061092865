/*
 * Fan-message entries that register themselves in a shared static list, so UpdateTweets can refill
 * all of them with a random avatar and message. The list is cleared on level unload.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class TweetRecord : MonoBehaviour
    {
        public static List<TweetRecord> Records = new List<TweetRecord>();
        public Image icon;
        public Text text;
        public Buff.Avatar avatar = Buff.Avatar.TeenGirl;

        void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            Records.Add(this);
        }

        void Start()
        {
            // OnLevelUnload is static, so this keeps one subscription no matter how many records
            // exist.
            CoreEventManager.Events.levelUnload -= OnLevelUnload;
            CoreEventManager.Events.levelUnload += OnLevelUnload;
        }

        public void PickRandomAvatarAndTweet()
        {
            // Integer Random.Range excludes its upper bound, so this casts 0, 1 or 2 to the avatar
            // enum.
            avatar = (Buff.Avatar)Random.Range(0,3);
            icon.sprite = TweetCanvas.PickAvatar(avatar);
            text.text = TweetCanvas.GetRandomFanMessage(avatar);
        }

        public static void UpdateTweets()
        {
            foreach (var tw in Records)
            {
                tw.PickRandomAvatarAndTweet();
            }
        }

        public static void OnLevelUnload()
        {
            Records.Clear();
        }
    }
}
