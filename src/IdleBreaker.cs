/*
 * Plays an occasional idle-breaker animation. Start picks a random wait and enters "Idle". Update
 * adds frame time, and each time the wait runs out it picks a new wait and rolls a percentage
 * chance to fire the "IdleBreaker" trigger.
 */
using UnityEngine;

public class IdleBreaker : MonoBehaviour {

	public Animator animator;

	public float minInterval = 1f;
	public float maxInterval = 2.5f;	
	public int chanceToPlay = 50;
	private float interval =0f;
	private float counter =0f;

	public bool play =true;
	
	protected void Start () {
		interval = UnityEngine.Random.Range(minInterval, maxInterval);
		animator.Play ("Idle");
	}
	
	void Update () {
		if(!play) return;
		// Time is not counted while a layer-0 state tagged "Breaker" is playing, so the wait
		// starts only after a breaker ends.
		if (animator.GetCurrentAnimatorStateInfo (0).IsTag("Breaker"))
			return;
		counter += Time.deltaTime;

		if (counter >= interval){
			   counter = 0f;
			   interval = UnityEngine.Random.Range(minInterval, maxInterval);
			   // Integer Range(0, 101) yields 0 to 100, so a chanceToPlay of 50 passes on 51 of
			   // 101 values.
			   if (UnityEngine.Random.Range(0, 101) <= chanceToPlay){
					PlayRandomAnimation();
			   }
		}
	}

	public void PlayRandomAnimation(){
		// Integer Range(1, 3) gives 1 or 2, which selects the breaker variant.
		animator.SetFloat ("IdleBreakerID", UnityEngine.Random.Range (1, 3));
		animator.SetTrigger ("IdleBreaker");
	}

	public void PlayShowoffAnimation(){
		animator.SetFloat ("IdleBreakerID", 1);
		animator.SetTrigger ("IdleBreaker");
	}
}
