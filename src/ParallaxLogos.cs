/*
 * Gives each background logo an endless pulse between transparent and quarter alpha, with a random
 * start delay and duration for each logo.
 */
using UnityEngine;


[System.Serializable]
public class BackgroundLogo
{
	public SpriteRenderer image;
	public GoTween tween;

	/// <summary>
	/// Destroys any earlier tween so repeated calls don't stack, sets alpha to 0, then tweens color
	/// to alpha 0.25 and back forever (-1 iterations, ping-pong).
	/// </summary>
	public void tweenLogo(float delay, float duration)
	{
		if(tween != null)
		{
			tween.destroy();
		}
		Color c = image.color;
		c.a = 0;
		image.color = c;
		c.a = 0.25f;

		tween = Go.to(image, duration, new GoTweenConfig()
			.colorProp("color", c, false)
			.setIterations(-1, GoLoopType.PingPong)
			.setDelay(delay));
	}
}

public class ParallaxLogos : MonoBehaviour
{

	public BackgroundLogo[] 	logos = new BackgroundLogo[8];

	public Vector2 			clampX = new Vector2(-1,1), 
							clampY = new Vector2(-1,1);

	Vector3 pos = Vector3.zero;

	// Use this for initialization
	void Start ()
	{
		pos = transform.localPosition;

		for(int i = 0; i < logos.Length; i++)
		{
			// Delay of 0–6 s and duration of 2–5 s keep the logos pulsing out of step.
			logos[i].tweenLogo(Random.Range(0f,6f), Random.Range(2f,5f));
		}
	}
}
