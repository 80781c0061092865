/*
 * Declares the shared callback signatures of the runner core: parameterless, single-value and
 * gameplay-object events, and an interaction effect that receives a description and both
 * interacting parties.
 */
using UnityEngine;

namespace TabTale.RunnerCore
{
    public delegate void VoidDelegate();
    public delegate void IntDelegate(int value);
    public delegate void FloatDelegate(float value);
    public delegate void ColliderDelegate(Collider collider);
    public delegate void ObstacleDelegate(Obstacle obstacle);
    public delegate void PickupDelegate(Pickup pickup);
    public delegate void CurrencyDelegate(Currency currency, int value);
    public delegate void InteractionEffectDelegate(InteractionDescription description, IInteractable first, IInteractable other);
    public delegate void CommandDelegate(PlayerCommands command);
}
