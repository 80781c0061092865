/*
 * Runs in edit mode as the in-scene tool for placing objects into a track segment. A caller hands
 * it a brush GameObject with SetBrush and feeds pointer positions to SetBrushPositionFromPosition
 * or SetBrushPositionFromRay, which snap the brush to a lane and to a z grid.
 * DeleteObjectUnderMouse finds a placed obstacle, pickup or bouncer at the last pointer position.
 * Height levels, mirror mode, soft currency offset and rotation, and the z grid step are kept here
 * as editing state. The brush object is destroyed when it is cleared or replaced, or when the
 * component is destroyed.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{	
	[ExecuteInEditMode]
	public class TrackSegmentDesigner : MonoBehaviour
	{
		public enum BrushMode
		{
			OBSTACLE,
			PICKUP,
			COIN_ARC,
			POWERUP,
			HARD_CURRENCY
		}
		
		[HideInInspector]
		public TrackSegmentConfigData segmentData;
		
		[HideInInspector]
		public object editorWindow;
		
		GameObject _brush;
		
		[HideInInspector]
		public BrushMode brushMode;
		
		bool _brushMirrorMode = false;
	
		int layerMask = 0;
	
		[HideInInspector]
		public string prefabName = string.Empty;

	
		public Vector3 brushPos = Vector3.zero;
		public Vector3 mousePos = Vector3.zero;
	
		public float maxZ = 1.0f;

		int _heightLevel = 0;

		/// <summary>
		/// Seven heights, indexed by heightLevel; heightLevelNames has one name per index in the
		/// same order.
		/// </summary>
		float[] heights = new float[] {0.0f, 0.8f, 1.6f, 2.48f, 4.0f, 4.8f, 5.6f};
		public string[] heightLevelNames = new string[] {"Ground", "Limo", "Bus", "Bridge", "Zeppelin", "Sky", "Heaven"};
	
		public Vector3 softCurrencyOffset = new Vector3(0.0f, 0.3f, 0.0f);
		public Vector3 softCurrencyRotation = new Vector3(0.0f, 0.0f, 0.0f);
	
		public float softCurrencyRotationStep = 10.0f;
	
		public float heightTollerance = 0.06f;
	
		public float zGridStep = 0.5f;
	
		public GameObject brush
		{
			get {return _brush;}
			set {}
		}
	
		public bool brushMirrorMode
		{
			get
			{ 
				return _brushMirrorMode;
			}
		
			// Flips the brush's x scale only when the value changes, so setting the same value
			// again leaves the brush as it is, and two changes restore the original scale.
			set
			{
				if (_brushMirrorMode != value)
				{
					if (_brush != null)
					{
						_brush.transform.localScale = new Vector3(-_brush.transform.localScale.x, _brush.transform.localScale.y, _brush.transform.localScale.z); 
					}
				}
				_brushMirrorMode = value;
			}
		}
	
		public int numHeightLevels
		{
			get 
			{
				return heights.Length;
			}		
		}
	
		public int heightLevel
		{
			get 
			{
				return _heightLevel;
			}
		
			// Not clamped: a value outside 0 to numHeightLevels - 1 makes height and the array
			// lookups throw IndexOutOfRangeException.
			set
			{
				_heightLevel = value;	
			}		
		}
	
		public float height
		{
			get 
			{
				return heights[_heightLevel];
			}		
		}
	
		public float HeightForLevel(int level)
		{
			return heights[level];
		}
	
		/// <summary>
		/// ClearBrush runs first because it destroys the previous brush and resets prefabName and
		/// mirror mode; calling it after the assignments would wipe the new prefab name and destroy
		/// the new brush. The brush's collider is disabled so the raycast in DeleteObjectUnderMouse
		/// cannot hit the brush itself.
		/// </summary>
		public void SetBrush(GameObject brush, string prefabName, TrackSegmentConfigData segment, BrushMode brushMode)
		{
			ClearBrush();		
			_brush = brush;
			this.prefabName = prefabName;
			this.segmentData = segment;
			
			var collider = _brush.GetComponent<Collider>();
			if (collider != null)
			{
				collider.enabled = false;
			}
		
			var trigger = _brush.transform.FindChild("Trigger");
			if (trigger != null)
			{
				trigger.gameObject.SetActive(false); 
			}
		
			var bouncer = _brush.transform.FindChild("PickupBouncer");
			if (bouncer != null)
			{
				bouncer.gameObject.SetActive(false); 
			}
			this.brushMode = brushMode;
		}
	
		void OnDestroy()
		{
			if (_brush != null)
			{
				DestroyImmediate(_brush);
			}
		}
	
		public void SetBrushPositionFromRay(Ray ray)
		{
			// Only the ray origin is used; the direction is ignored.
			SetBrushPositionFromPosition(ray.origin);
		}

		public void SetBrushPositionFromPosition(Vector3 position)
		{
			// mousePos is stored even when there is no brush, because DeleteObjectUnderMouse casts
			// from it.
			mousePos = position;
			
			if (_brush != null)
			{
				Vector3 newPos = position;
				newPos.y = 0;
				
				if (newPos.x < -1)
				{
					newPos.x = -1.0f;
				}
				
				if (newPos.x > 1)
				{
					newPos.x = 1;
				}
				
				// Truncation toward zero snaps x to -1, -0.5, 0, 0.5 or 1. For example, 0.8 / 0.5
				// is 1.6, which casts to 1, giving 0.5; likewise -0.8 gives -0.5.
				newPos.x = (int)(newPos.x / 0.5f) * 0.5f;
				 
				if (newPos.z < zGridStep)
				{
					newPos.z = zGridStep;
				}
		
				if (newPos.z > maxZ)
				{
					newPos.z = maxZ;
				}
				
				// The clamped z is snapped down to a multiple of zGridStep: with a step of 0.5 and
				// maxZ of 1, z = 0.9 gives 1.8, which casts to 1, so 0.5. y is always 0 here, so
				// the height level is not applied to the brush.
				newPos.z = ((int)(newPos.z / zGridStep)) * zGridStep;
				
				_brush.transform.position = newPos;
				brushPos = newPos;
			}		
		}
	
		public void ClearBrush ()
		{
			if (_brush != null)
			{
				DestroyImmediate(_brush);
			}
		
			prefabName = string.Empty;
		
			softCurrencyRotation = Vector3.zero;
			brushMirrorMode = false;
			
			ResetZGridStep();
		}

		public GameObject DeleteObjectUnderMouse()
		{
			// The mask is built once, on the first call, from the Obstacle, Pickup and Bouncer
			// layers.
			if (layerMask == 0)
			{
				layerMask |= 1 << LayerMask.NameToLayer("Obstacle");
				layerMask |= 1 << LayerMask.NameToLayer("Pickup");
				layerMask |= 1 << LayerMask.NameToLayer("Bouncer");
			}

			// Casts straight down from y = 100 above the last pointer position and returns the
			// object of the first collider hit, or null on a miss; nothing is destroyed here.
			Vector3 rayPos = mousePos;
			rayPos.y = 100;
			Ray ray = new Ray(rayPos, -Vector3.up);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100000.0f, layerMask))
			{
				return hit.collider.gameObject;
			}
			
			return null;
		} 		
		
		public Vector3 GetBrushPosition()
		{
			// Throws if no brush has been set.
			return _brush.transform.position;
		}
	
		public void ResetZGridStep()
		{
			zGridStep = 0.5f;
		}
	
		public void IncreaseZGridStep()
		{
			// Moves in steps of 0.01; ClearBrush puts the step back to 0.5.
			zGridStep += 0.01f;
		}
	
		public void DecreaseZGridStep()
		{
			zGridStep -= 0.01f;
		}
	}
}
