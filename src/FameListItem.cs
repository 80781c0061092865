using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the fame level-up rewards: an icon and the amount.
/// </summary>
public class FameListItem : MonoBehaviour
{
    public Image contentIcon;
    public Text rewardText;
}
