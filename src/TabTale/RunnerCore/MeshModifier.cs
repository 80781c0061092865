/*
 * Applies one visual change to a GameObject (hide it, show it, or activate it and swap its
 * renderer's shared material), and Revert undoes what Modify did.
 */
using System;
using UnityEngine;

namespace TabTale.RunnerCore
{
	[Serializable]
	public class MeshModifier
	{
		public enum Type { Hide, Show, Change }

		public Type type;
		public GameObject gameObject;
		public Renderer renderer;

		Material _cachedMaterial;
		public Material modifiedMaterial;

		public void Modify()
		{
			switch(type)
			{
				case Type.Hide:
					gameObject.SetActive(false);
					break;
				case Type.Show:
					gameObject.SetActive(true);
					break;
				case Type.Change:
					gameObject.SetActive(true);
					// Revert restores this cached material, so Modify must run before Revert.
					_cachedMaterial = renderer.sharedMaterial;
					renderer.sharedMaterial = modifiedMaterial;
					break;
			}
		}

		public void Revert()
		{
			switch(type)
			{
				case Type.Hide:
					gameObject.SetActive(true);
					break;
				case Type.Show:
					gameObject.SetActive(false);
					break;
				case Type.Change:
					// Reverting a material change leaves the object active.
					renderer.sharedMaterial = _cachedMaterial;
					break;
			}
		}
	}
}
