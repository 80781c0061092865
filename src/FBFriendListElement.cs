/*
 * Holds one leaderboard row's UI parts and the integer score that rows are sorted by; Awake
 * switches the component off.
 */
using UnityEngine.UI;
using Enumerable = System.Linq.Enumerable;
using UnityEngine;

public class FBFriendListElement : MonoBehaviour
{
	
	public Image background;
	
	public Text rank;
	
	public Image avatar;
	
	public Text name;
	
	public Text score;
	
	public Button rewardButton;
	
	[HideInInspector]
	public int scoreNumber;
	
	
	
	// Use this for initialization
	private void Awake()
	{
		enabled=false;
	}
}
