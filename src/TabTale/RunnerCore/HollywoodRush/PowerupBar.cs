/*
 * Shows the remaining time of an active powerup as a bar that shrinks from 320 units to zero, with
 * a rotating shine and the powerup's icon. Setting duration or calling Show refills the bar.
 * Update is then called each frame and returns true once the bar is empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    [Serializable]
    public class PowerupBar : Panel
    {
        public const float BarWidth = 320;
        private Powerup.Type _type;
        public RectTransform shine;
        public RectTransform bar;
        public Image icon;
        private float _duration;

        public Powerup.Type type
        {
            get { return _type; }
            set
            {
                _type = value;
                // Icons come from LevelUI; NONE and BUBBLE leave the current sprite unchanged.
                switch (value)
                {
                    case Powerup.Type.NONE:
                        break;
                    case Powerup.Type.BUBBLE:
                        break;
                    case Powerup.Type.FAME_BOOST:
                        icon.sprite = LevelUI.instance.carIcon;
                        break;
                    case Powerup.Type.SUPER_COSTUME:
                        icon.sprite = LevelUI.instance.costumeIcon;
                        break;
                    case Powerup.Type.DOUBLE_STARS:
                        icon.sprite = LevelUI.instance.doubleIcon;
                        break;
                    case Powerup.Type.MAGNET:
                        icon.sprite = LevelUI.instance.magnetIcon;
                        break;
                    case Powerup.Type.SHOES:
                        icon.sprite = LevelUI.instance.shoesIcon;
                        break;
                }
            }
        }

        public float duration
        {
            get { return _duration; }
            set
            {
                _duration = value;
                bar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BarWidth);
            }
        }

        public override void Show()
        {
            base.Show();
            bar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, BarWidth);
        }

        public bool Update()
        {
            // The shine turns on unscaled time, but the bar below shrinks on scaled time, so it
            // stops draining while the time scale is zero.
            shine.Rotate(Vector3.forward * LevelUI.instance.uiShineRotationSpeed * Time.unscaledDeltaTime);
            Rect r = bar.rect;
            // Shrinks by BarWidth / _duration per second: with a duration of 8 that is 40 units
            // per second, empty after 8 seconds of game time.
            r.width -= BarWidth * Time.deltaTime / _duration;
            if (r.width <= 0f)
            {
                r.width = 0f;
            }
            bar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, r.width);
            return r.width <= 0;
        }
    }
}
