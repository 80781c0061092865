/*
 * Scrolls credits text upward at a fixed speed after a short delay. Update calls a delegate every
 * frame, and the methods attached to it are swapped to move from waiting, to moving, to stopping.
 * Dragging detaches the move step so the text halts, and releasing reattaches it. Unscaled time is
 * used, so scrolling continues while the time scale is zero.
 */
using DarkTonic.MasterAudio;
using strange.extensions.command.impl;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class CreditsPanelControl : MonoBehaviour,  IBeginDragHandler,IDragHandler,IEndDragHandler
    {
        public Transform ScrollableText;


        /// <summary>
        /// Overwritten in Start with the text's actual local height.
        /// </summary>
        float startPos = -1150f;

        float movingStep;

        float speedOfMoving = 500f;

        float maxUpPos = 4350;

        float delayTime = 1f;

        /// <summary>
        /// Per-frame behaviour; Start adds an idle handler so the delegate is not null when Update
        /// invokes it, even after the other steps are removed.
        /// </summary>
        VoidDelegate updated = null;


        void Start()
        {

            startPos = this.ScrollableText.transform.localPosition.y;


            updated += CoreEventManager.IdleVoid;

            // Removing before adding prevents a duplicate subscription.
            updated -= DelayStartOfMovigText;
            updated += DelayStartOfMovigText;
        }

        void Update()
        {
            updated();
        }

        void DelayStartOfMovigText()
        {
            delayTime -= Time.unscaledDeltaTime;

            // With the 1-second delay, the switch happens on the first frame where accumulated
            // unscaled time passes one second.
            if (delayTime < 0)
            {
                updated -= DelayStartOfMovigText;
                updated -= MovingText;
                updated += MovingText;
            }
        }

        void MovingText()
        {
            if (this.ScrollableText.transform.localPosition.y < maxUpPos)
            {
                // At 60 frames per second this moves about 1/60 × 500 ≈ 8.3 units a frame;
                // movement stops once local y reaches 4350.
                movingStep = Time.unscaledDeltaTime * speedOfMoving;
                this.ScrollableText.transform.localPosition += Vector3.up * movingStep;
            }
            else{
                updated -= MovingText;
            }
        }

        void HideText()
        {

        }

        public void OnBeginDrag(PointerEventData point)
        {
            updated -= MovingText;
        }
        public void OnDrag(PointerEventData point)
        {

        }
        public void OnEndDrag(PointerEventData point)
        {
            updated += MovingText;
        }
    }

}
