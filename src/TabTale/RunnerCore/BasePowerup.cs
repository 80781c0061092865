/*
 * A pickup that carries a value of type E in its type field.
 */
namespace TabTale.RunnerCore
{
	using UnityEngine;
	
	public class BasePowerup<E> : Pickup
	{	
		public E type;
	}

}
