/*
 * A slide-in message panel that sets an avatar and text, slides in, and after duration unscaled
 * seconds snaps out of view. Update keeps sliding and returns true once the timer runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    [Serializable]
    public class TwitterPanel : SlideElement
    {
        public Image avatar;
        public Text userText;
        public Text contentText;

        public float duration = 2f;
        float _timer;

        public void Activate(Sprite avatarSprite, string message)
        {
            avatar.sprite = avatarSprite;
            contentText.text = message;
            _timer = duration;
            Activate();
        }

        public override bool Update()
        {
            base.Update();

            _timer -= Time.unscaledDeltaTime;

            if (_timer <= 0)
            {
                // Hide jumps to the inactive anchor instead of sliding.
                Hide();
                return true;
            }

            return false;
        }
    }
}
