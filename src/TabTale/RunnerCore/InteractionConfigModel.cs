namespace TabTale.RunnerCore
{
    /// <summary>
    /// One row of "interaction_config": what plays when a listener meets another object. The id is
    /// the listener's id followed by the other's id ("Player" + "SoftCurrency"), or a name of its own
    /// for effects a listener plays on itself ("PlayerGround"). Omitted strings stay null, as in a
    /// description built with no arguments.
    /// </summary>
    public class InteractionConfigData : IConfigData
    {
        public string id;

        public bool attachToListener;
        public bool attachToOther;

        public string listenerEffect;
        public InteractionDescription.EffectLocator listenerLocator = InteractionDescription.EffectLocator.MIDDLE;
        public string listenerAnimationName;

        public string otherEffect;
        public InteractionDescription.EffectLocator otherLocator = InteractionDescription.EffectLocator.MIDDLE;
        public string otherAnimationName;

        public string sound;

        public InteractionDescription ToDescription()
        {
            return new InteractionDescription(listenerEffect, sound, attachToListener, listenerLocator, listenerAnimationName,
                otherEffect, attachToOther, otherLocator, otherAnimationName);
        }

        public string GetTableName()
        {
            return "interaction_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// The interaction table; InteractionManager turns its rows into descriptions.
    /// </summary>
    public class InteractionConfigModel : ConfigModel<InteractionConfigData>
    {
    }
}
