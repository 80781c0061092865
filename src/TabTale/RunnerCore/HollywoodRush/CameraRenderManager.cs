/*
 * Keeps one static camera per slot (map or game, main or UI) so callers can register, clear and
 * toggle them together. Subscribing overwrites whatever camera held that slot, and unsubscribing
 * clears the slot without touching the camera. Activate and Deactivate set the active state of
 * each registered camera's GameObject and skip empty slots.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
	public static class CameraRenderManager
	{
		public enum Type {
			MAP_MAIN = 0,
			MAP_UI,
			GAME_MAIN,
			GAME_UI,
		}

		public static Camera gameUICamera;
		public static Camera gameMainCamera;

		public static Camera mapUICamera;
		public static Camera mapMainCamera;

		/// <summary>
		/// A second camera subscribed under the same type replaces the first, which is then no
		/// longer toggled by Activate or Deactivate.
		/// </summary>
		public static void CameraSubscribe(Camera cam, Type type)
		{
			switch (type)
			{
				case Type.MAP_MAIN:
					mapMainCamera = cam;
					break;
				case Type.MAP_UI:
					mapUICamera = cam;
					break;
				case Type.GAME_MAIN:
					gameMainCamera = cam;
					break;
				case Type.GAME_UI:
					gameUICamera = cam;
					break;
			}

		}

		/// <summary>
		/// Clears by type alone, so it empties the slot even if another camera has since been
		/// subscribed under that type.
		/// </summary>
		public static void CameraUnsubscribe(Type type)
		{
			switch (type)
			{
				case Type.MAP_MAIN:
					mapMainCamera = null;
					break;
				case Type.MAP_UI:
					mapUICamera = null;
					break;
				case Type.GAME_MAIN:
					gameMainCamera = null;
					break;
				case Type.GAME_UI:
					gameUICamera = null;
					break;
			}
		}

		public static void Deactivate()
		{
			if (mapMainCamera != null)
			{
				mapMainCamera.gameObject.SetActive(false);
			}
			if (mapUICamera != null)
			{
				mapUICamera.gameObject.SetActive(false);
			}
			if (gameMainCamera != null)
			{
				gameMainCamera.gameObject.SetActive(false);
			}
			if (gameUICamera != null)
			{
				gameUICamera.gameObject.SetActive(false);
			}
		}

		public static void Activate()
		{
			if (mapMainCamera != null)
			{
				mapMainCamera.gameObject.SetActive(true);
			}
			if (mapUICamera != null)
			{
				mapUICamera.gameObject.SetActive(true);
			}
			if (gameMainCamera != null)
			{
				gameMainCamera.gameObject.SetActive(true);
			}
			if (gameUICamera != null)
			{
				gameUICamera.gameObject.SetActive(true);
			}
		}
	}
}
