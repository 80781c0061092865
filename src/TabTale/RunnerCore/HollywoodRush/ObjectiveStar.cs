/*
 * Shows one objective star whose fill is a masked bar up to 146 units wide, plus a pop animation
 * with particles and a rotating glow. SetTarget sets a width and attaches Fill to the updater
 * chain that Update runs each frame; Fill detaches itself once the target is reached. Animate runs
 * the pop as a routine on RoutineManager and replaces any routine still running.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class ObjectiveStar : MonoBehaviour
    {
        public const float MAX_WIDTH = 146;

        public RectTransform selfTransform;
        public RectTransform mask;
        private float _target;
        private VoidDelegate updater;
        private float _speed;

        [Header("Animation")]
        public RectTransform glow;
        public ParticleSystem sfx;
        public AnimationCurve easeType;
        private Routine animRoutine;


        void Awake()
        {
            // Adding the idle handler to the null delegate makes the chain non-null before Update
            // first runs.
            updater += CoreEventManager.IdleVoid;
        }

        public void Deactivate()
        {
            mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
        }

        public void SetTarget(float progress, float speed = 50)
        {
            _target = MAX_WIDTH * progress;

            // Remove then add keeps Fill in the chain once when targets change quickly.
            updater -= Fill;
            updater += Fill;

            _speed = speed;
        }

        public void Fill()
        {
            // Fill only grows the mask. If the target is below the current width, the first call
            // snaps straight to it, so SetTarget(0) empties the star in one frame.
            mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, mask.rect.width + (Time.unscaledDeltaTime * _speed));
            if (mask.rect.width >= _target)
            {
                mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _target);
                updater -= Fill;
            }
        }

        void Update()
        {
            updater();
        }

        public void Animate(float delay = 0, float starAnimTime = 0.3f, float rotSpeed = 9, string soundId = "")
        {
            if (animRoutine != null)
                RoutineManager.Core.destroyRoutine(animRoutine);
            animRoutine = RoutineManager.Core.startRoutine(AnimateRoutine(delay, starAnimTime, rotSpeed, soundId));
        }

        IEnumerable AnimateRoutine(float delay = 0, float starAnimTime = 0.3f, float rotSpeed = 9, string soundId = "")
        {
            this.sfx.gameObject.SetActive(true);
            if (delay > 0)
                yield return delay;

            if (soundId != string.Empty)
                MasterAudio.PlaySound(soundId);

            Vector3 size = selfTransform.localScale;

            // The grow step advances by Time.deltaTime, so it follows the game's time scale,
            // unlike Fill.
            for (float counter = 0; counter <= starAnimTime; counter += Time.deltaTime)
            {
                selfTransform.localScale = size * easeType.Evaluate(counter / starAnimTime);
                yield return null;
            }

            selfTransform.localScale = size;
            // Stopping and clearing before Play restarts the burst from no particles.
            this.sfx.Stop();
            this.sfx.Clear();
            this.sfx.Play();
            yield return 0.2f;

            glow.localRotation = Quaternion.Euler(Vector3.forward * 180);
            // rot counts from 180 to 540, one full turn; at 9 degrees per frame that is 40 frames,
            // after which the glow is set back to 180.
            for (float rot = 180; rot < 540; rot += rotSpeed)
            {
                glow.Rotate(Vector3.forward, -rotSpeed, Space.World);
                yield return null;
            }
            glow.localRotation = Quaternion.Euler(Vector3.forward * 180);
        }

        public void Stop()
        {
            if (animRoutine != null)
                RoutineManager.Core.destroyRoutine(animRoutine);
            animRoutine = null;
        }
    }
}
