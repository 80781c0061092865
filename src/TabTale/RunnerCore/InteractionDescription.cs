/*
 * Serializable data describing the feedback for an interaction between a listener and another
 * object: effect names, where to place them, whether to attach them, animation names and a sound,
 * set separately for each side. InteractionKey pairs a listener id with an other id and compares
 * by those strings, and InteractionDescription offers a full constructor, an empty one and a copy
 * constructor.
 */
using System;


namespace TabTale.RunnerCore
{
    [Serializable]
    public class InteractionKey
    {
        public string listenerId;
        public string otherId;
        /// <summary>
        /// Equals and GetHashCode keep reference identity, so a Dictionary or HashSet treats two
        /// keys with the same ids as different; only == and != compare the id strings.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public static bool operator ==(InteractionKey a, InteractionKey b)
        {
            // The reference check covers two nulls and the same instance; the (object) casts keep
            // the null tests from calling this operator again.
            if (ReferenceEquals(a, b))
                return true;
            if ((object)a != null && (object)b != null)
                return a.listenerId == b.listenerId && a.otherId == b.otherId;
            return false;
        }
        public static bool operator !=(InteractionKey a, InteractionKey b)
        {
            if (ReferenceEquals(a, b))
                return false;
            if ((object)a == null || (object)b == null)
                return true;
            return a.listenerId != b.listenerId || a.otherId != b.otherId;
        }
        /// <summary>
        /// Ordering uses the string hash codes of both ids, not alphabetical order, and every id
        /// must be non-null. Example: listener hashes 5 and 3, other hashes 1 and 2 give a &gt; b
        /// false and a &lt; b true, and b &lt; a is true too since 3 &lt; 5.
        /// </summary>
        public static bool operator >(InteractionKey a, InteractionKey b)
        {
            return a.listenerId.GetHashCode() > b.listenerId.GetHashCode() &&
                a.otherId.GetHashCode() > b.otherId.GetHashCode();
        }
        public static bool operator <(InteractionKey a, InteractionKey b)
        {
            return a.listenerId.GetHashCode() < b.listenerId.GetHashCode() ||
                a.otherId.GetHashCode() < b.otherId.GetHashCode();
        }
    }

    [Serializable]
    public class InteractionDescription
    {
        public enum EffectLocator
        {
            /// <summary>
            /// Members after RELATIVE take implicit values 1 through 9, so data stored by number
            /// changes meaning if members are inserted or reordered.
            /// </summary>
            RELATIVE = 0,
            ABOVE,
            TOP,
            FRONT,
            MIDDLE,
            LEFT,
            RIGHT,
            BACK,
            BOTTOM,
            BELOW
        }

        public bool attachToListener = false;
        public bool attachToOther = false;

        public string listenerEffect = String.Empty;
        public EffectLocator listenerLocator = EffectLocator.MIDDLE;
        public string listenerAnimationName = String.Empty;

        public string otherEffect = String.Empty;
        public EffectLocator otherLocator = EffectLocator.MIDDLE;
        public string otherAnimationName = String.Empty;

        public string sound = String.Empty;

        public InteractionDescription(string listenerEffect, string sound = null, bool attachToListener = false,
            EffectLocator listenerLocator = EffectLocator.MIDDLE, string listenerAnimationName = null,
            string otherEffect = null, bool attachToOther = false, EffectLocator otherLocator = EffectLocator.MIDDLE,
            string otherAnimationName = null)
        {
            // Omitted strings arrive as null and overwrite the String.Empty initializers, so an
            // absent effect, sound or animation is null, not empty.
            this.sound = sound;

            this.listenerEffect = listenerEffect;
            this.attachToListener = attachToListener;
            this.listenerLocator = listenerLocator;
            this.listenerAnimationName = listenerAnimationName;

            this.attachToOther = attachToOther;
            this.otherEffect = otherEffect;
            this.otherLocator = otherLocator;
            this.otherAnimationName = otherAnimationName;
        }


        public InteractionDescription()
        {
            // The strings are likewise reset to null here.
            listenerEffect = null;
            sound = null;
            attachToListener = false;
            listenerLocator = EffectLocator.MIDDLE;
            listenerAnimationName = null;

            otherEffect = null;
            attachToOther = false;
            otherLocator = EffectLocator.MIDDLE;
            otherAnimationName = null;
        }

        public InteractionDescription(InteractionDescription origin)
        {
            // Copies every field one by one; origin must be non-null.
            sound = origin.sound;
            listenerEffect = origin.listenerEffect;
            attachToListener = origin.attachToListener;
            listenerLocator = origin.listenerLocator;
            listenerAnimationName = origin.listenerAnimationName;

            attachToOther = origin.attachToOther;
            otherEffect = origin.otherEffect;
            otherLocator = origin.otherLocator;
            otherAnimationName = origin.otherAnimationName;
        }
    }
}
