/*
 * Moves a Panel's root between an inactive and an active anchor. Activate and Deactivate choose a
 * target and speed and leave the movement to Update, which steps the root toward the target on
 * unscaled time and returns true on arrival. Show and Hide jump straight to the anchor and keep
 * the last speed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    [Serializable]
    public class SlideElement : IToggleable, IActivatable
    {
        public Panel element;
        public Transform inactiveAnchore;
        public Transform activeAnchore;
        private Transform _target;
        public float activateSpeed;
        public float deactivateSpeed;
        private float _currentSpeed;

        public void Activate()
        {
            element.Show();
            _target = activeAnchore;
            _currentSpeed = activateSpeed;
        }

        public void Deactivate()
        {
            element.Hide();
            _target = inactiveAnchore;
            _currentSpeed = deactivateSpeed;
        }

        public void Hide()
        {
            _target = inactiveAnchore;
            element.rootPanel.position = _target.position;
            element.Hide();
        }

        public void Show()
        {
            element.Show();
            _target = activeAnchore;
            element.rootPanel.position = _target.position;
            element.rootPanel.gameObject.SetActive(true);
        }

        public virtual bool Update()
        {
            // MoveTowards never overshoots, so the root lands exactly on the anchor and the check
            // below becomes true.
            element.rootPanel.position = Vector3.MoveTowards(element.rootPanel.transform.position, _target.position, _currentSpeed * Time.unscaledDeltaTime);

            return element.rootPanel.position == _target.position;
        }
    }
}
