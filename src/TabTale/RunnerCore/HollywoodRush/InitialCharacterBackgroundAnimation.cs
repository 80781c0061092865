/*
 * Pulses the background boxes of the chosen starting character, then closes the character-select
 * screen. Start takes the first box of each set and derives its start size, a maximum enlarged by
 * the percent scales, and a per-frame step of one fifth of the growth. After a click handler picks
 * a character, Update grows every box of that set by the step each frame until the first box
 * passes the maximum in both height and width. It then shrinks them until the first box is below
 * the start size in both. Finally the state resets and a 0.35 second unscaled countdown is queued
 * on the updated delegate, which calls InitialCharacterSelect.instance.CloseCharacterSelectScreen.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class InitialCharacterBackgroundAnimation : MonoBehaviour
    {
        /// <summary>
        /// NONE leaves Update idle; BOY or GIRL selects which box set is animated.
        /// </summary>
        private enum Char
        {
            NONE,
            BOY,
            GIRL
        }
        private Char backForChar = Char.NONE;

       
        /// <summary>
        /// Multiplies the per-frame step; the step is applied per frame, not per second, so the
        /// pulse length depends on frame rate.
        /// </summary>
        public float speedAnim = 1;


        /// <summary>
        /// Percent of the first box's start size that is added at the peak.
        /// </summary>
        public float heightPercentScale = 10;
        public float widthPercentScale = 10;

        /// <summary>
        /// Divides the growth into steps, so at speedAnim 1 five steps cover the whole growth.
        /// </summary>
        private float numberOfSepsHeightBoyAnim = 5;
        private float scaleSizeBoyHeight;
        private float maxBoyHeight;
        private float startBoyHeight;
        private float stepBoyHeightAnimSize;

        private float numberOfSepsWidthBoyAnim = 5;
        private float scaleSizeBoyWidth;
        private float maxBoyWidth;
        private float startBoyWidth;
        private float stepBoyWidthAnimSize;

        public RectTransform[] boyBox;

        private float numberOfSepsHeightGirlAnim = 5;
        private float scaleSizeGirlHeight;
        private float maxGirlHeight;
        private float startGirlHeight;
        private float stepGirlHeightAnimSize;

        private float numberOfSepsWidthGirlAnim = 5;
        private float scaleSizeGirlWidth;
        private float maxGirlWidth;
        private float startGirlWidth;
        private float stepGirlWidthAnimSize;

        public RectTransform[] girlBox;

        private float time;
        /// <summary>
        /// Shared by both characters; true while growing, false while shrinking.
        /// </summary>
        bool goUP = true;

        /// <summary>
        /// Extra per-frame work run at the start of Update; it holds the close countdown once the
        /// pulse has ended.
        /// </summary>
        private VoidDelegate updated;
        /// <summary>
        /// Seconds of unscaled time between the end of the pulse and the closing of the screen.
        /// </summary>
        private float duration = 0.35f;

    	void Start ()
        {
            // Only element 0 of each array is read, so each array needs at least one box, and
            // every box in a set is judged by the first one.
            startBoyHeight = boyBox[0].rect.height;
            // Worked example: a first box 200 high with heightPercentScale 10 gives scaleSize 20,
            // a maximum of 220 and a step of 20 / 5 = 4.
            scaleSizeBoyHeight = boyBox[0].rect.height / 100 * heightPercentScale;
            maxBoyHeight = boyBox[0].rect.height + scaleSizeBoyHeight;
            stepBoyHeightAnimSize = (maxBoyHeight - boyBox[0].rect.height) / numberOfSepsHeightBoyAnim;

            startBoyWidth = boyBox[0].rect.width;
            scaleSizeBoyWidth = boyBox[0].rect.width / 100 * widthPercentScale;
            maxBoyWidth = boyBox[0].rect.width + scaleSizeBoyWidth;
            stepBoyWidthAnimSize = (maxBoyWidth - boyBox[0].rect.width) / numberOfSepsWidthBoyAnim;

            startGirlHeight = girlBox[0].rect.height;
            scaleSizeGirlHeight = girlBox[0].rect.height / 100 * heightPercentScale;
            maxGirlHeight = girlBox[0].rect.height + scaleSizeGirlHeight;
            stepGirlHeightAnimSize = (maxGirlHeight - girlBox[0].rect.height) / numberOfSepsHeightGirlAnim;

            startGirlWidth = girlBox[0].rect.width;
            scaleSizeGirlWidth = girlBox[0].rect.width / 100 * widthPercentScale;
            maxGirlWidth = girlBox[0].rect.width + scaleSizeGirlWidth;
            stepGirlWidthAnimSize = (maxGirlWidth - girlBox[0].rect.width) / numberOfSepsWidthGirlAnim;

            // Seeds the delegate with CoreEventManager.IdleVoid so Update has something to call
            // before the countdown is added.
            updated = CoreEventManager.IdleVoid;
        }
    	
    	void Update ()
        {
            // Runs before scaling, so a countdown queued by this frame's scaling first ticks on
            // the next frame.
            updated();

            switch (backForChar)
            {
                case Char.BOY:
                    ScaleBoyBackground(stepBoyHeightAnimSize * speedAnim, stepBoyWidthAnimSize * speedAnim);
                    break;
                case Char.GIRL:
                    ScaleGirlBackground(stepGirlHeightAnimSize * speedAnim, stepGirlWidthAnimSize * speedAnim);
                    break;
                case Char.NONE:
                    break;
            }
    	}

        void ScaleBoyBackground(float heightStep, float widthStep)
        {
            if (goUP)
            {
                for (int i = 0, count = boyBox.Length; i < count; i++)
                {
                    RectTransform rect = boyBox[i];
                    rect.sizeDelta = new Vector2(rect.rect.width + widthStep, rect.rect.height + heightStep);
                }
                // Both height and width of the first box must pass the maximum before shrinking
                // starts; the comparison is strict, so reaching the maximum exactly is not enough.
                if (maxBoyHeight < boyBox[0].rect.height)
                {
                    if (maxBoyWidth < boyBox[0].rect.width)
                    {
                        goUP = false;
                    }
                }
            }
            else
            {
                for (int i = 0, count = boyBox.Length; i < count; i++)
                {
                    RectTransform rect = boyBox[i];
                    rect.sizeDelta = new Vector2(rect.rect.width - widthStep, rect.rect.height - heightStep);
                }
                // Ends only once the first box is below the start size in both dimensions, so the
                // final size can be up to one step under the start.
                if (boyBox[0].rect.height < startBoyHeight)
                {
                    if (boyBox[0].rect.width < startBoyWidth)
                    {
                        // Setting NONE stops further scaling in Update, and goUP is reset for the
                        // next pulse.
                        backForChar = Char.NONE;
                        heightStep = 0;
                        goUP = true;
                        // Removing before adding keeps a single subscription even if this line
                        // runs twice.
                        updated -= CloseScreanAfterAnimatio; updated += CloseScreanAfterAnimatio;
                    }
                }
            }
        }

        void ScaleGirlBackground(float heightStep, float widthStep)
        {
            if (goUP)
            {
                for (int i = 0, count = girlBox.Length; i < count; i++)
                {
                    RectTransform rect = girlBox[i];
                    rect.sizeDelta = new Vector2(rect.rect.width + widthStep, rect.rect.height + heightStep);
                }
                // Mirrors the boy branch using the girl boxes and limits.
                if (maxGirlHeight < girlBox[0].rect.height)
                {
                    if (maxGirlWidth < girlBox[0].rect.width)
                    {
                        goUP = false;
                    }
                }
            }
            else
            {
                for (int i = 0, count = girlBox.Length; i < count; i++)
                {
                    RectTransform rect = girlBox[i];
                    rect.sizeDelta = new Vector2(rect.rect.width - widthStep, rect.rect.height - heightStep);
                }
                if (girlBox[0].rect.height < startGirlHeight)
                {
                    if (girlBox[0].rect.width < startGirlWidth)
                    {
                        backForChar = Char.NONE;
                        heightStep = 0;
                        goUP = true;
                        updated -= CloseScreanAfterAnimatio; updated += CloseScreanAfterAnimatio;
                    }
                }
            }
        }

        /// <summary>
        /// Counts duration down with unscaled time, so it still runs when Time.timeScale is 0; at
        /// zero it closes the select screen through the static instance and unsubscribes itself.
        /// </summary>
        private void CloseScreanAfterAnimatio()
        {
            duration -= Time.unscaledDeltaTime;
            if (duration <= 0)
            {
                InitialCharacterSelect.instance.CloseCharacterSelectScreen();
                updated -= CloseScreanAfterAnimatio;
            }
        }

        /// <summary>
        /// Only sets the character, and the pulse starts on the next Update; a click mid-pulse
        /// switches sets but keeps the current goUP.
        /// </summary>
        public void onGirlClickHandler()
        {
            backForChar = Char.GIRL;
        }

        public void onBoyClickHandler()
        {
            backForChar = Char.BOY;
        }
    }
}
