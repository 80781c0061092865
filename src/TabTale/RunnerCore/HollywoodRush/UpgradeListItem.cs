/*
 * Shows one upgradeable item in a list. Populate fills the name, icon, description and sort order
 * from the group config and the current duration from itemConfigData. It takes a "+N sec" tooltip
 * and the price from nextUpgrade, then lights one star per level. UpgradeAnimation plays the
 * effect on the newest star after a purchase.
 */
using UnityEngine;
using TabTale;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class UpgradeListItem : ListItem
	{	
		public ItemGroupConfigData itemGroupConfigData;

		[Header("Data")]
		public Text name;
		public Image powerupIcon;
		public Text description;
		public Text tooltip;

		public Text currentDuration;

		public GameObject buttonUnlock;
		public Text price;		
		public GameObject buttonMax;
		public GameObject buttonLocked;
		public Text lockedDescription;

		public int level = 1;
		public int maxLevel = 5;

		public Image[] starIconsImage = new Image[5];	
		public Image[] starSlotsImage = new Image[5];	

 		[Header("Upgrade Animation")]
        public ParticleSystem yellowParticle;
        public ItemConfigData nextUpgrade;
     	public float animDuration = 0.3f;

     	public Image tinyClock;
	
		private void Start()
		{
		
		}

		public override void Populate()
		{
			name.text = itemGroupConfigData.name;
			for(int i = 0, count = itemGroupConfigData.properties.Count; i < count; i++)
			{
				var data = itemGroupConfigData.properties[i];
				switch(data.id)
				{
					case "icon":
                        powerupIcon.sprite = LookMapper.instance.GetImage(data.value);
						break;
					case "description":
						description.text = data.value;
						break;
					case "order":
						// TryParse leaves order at 0 when the value is not a number.
						int.TryParse(data.value, out order);
						break;
					default:
						break;
				}
			}	

			int currentDurationAsInt = 0;
			tooltip.text = string.Empty;

			GenericPropertyData durationProperty = itemConfigData.properties.Find(r => r.id == "duration");
			if(durationProperty != null)
			{
				currentDuration.text = durationProperty.value.ToString();
				int.TryParse(durationProperty.value, out currentDurationAsInt);
			}

			if(level < maxLevel)
			{
				durationProperty = nextUpgrade.properties.Find(r => r.id == "duration");
				if(durationProperty != null)
				{				
					int nextDurationAsInt = 0;

					bool success = int.TryParse(durationProperty.value, out nextDurationAsInt);

					// A zero or unparsable current duration falls back to showing the next
					// duration itself. For example, 10 then 15 gives "+5 sec", while 0 then 15
					// gives "+15 sec".
					if(success && currentDurationAsInt != 0)					
						tooltip.text = "+" + (nextDurationAsInt - currentDurationAsInt) + " sec";						
					else
						tooltip.text = "+" + durationProperty.value + " sec";
				}
			}
			else
			{
				if(tinyClock != null)
					tinyClock.gameObject.SetActive(false);
			}

			// The price is read from nextUpgrade even at max level, so nextUpgrade and its first
			// cost must be set whenever Populate runs.
			price.text = FormatUtility.GetCommaFormatedPrice(nextUpgrade.costs[0].value);	

			SetLevel(level);
		}

		/// <summary>
		/// Switches to the max button only once level reaches maxLevel; below that, the buttons are
		/// left as they are.
		/// </summary>
		public void UpdateMaxLevel()
		{
			if(level >= maxLevel)
			{
				buttonUnlock.gameObject.SetActive(false);
				buttonMax.gameObject.SetActive(true);
				buttonLocked.gameObject.SetActive(false);
			}
		}		

		public override void UpdateView()
		{			
			Populate();
		}

		public void SetLevel(int lvl)
		{
            // The loop runs over starSlotsImage, so starIconsImage needs at least as many entries.
            // With lvl 3, the first three stars show and the rest hide, while every slot stays
            // visible.
            for(int i = 0, count = starSlotsImage.Length; i < count; i++)
			{
				if(i < lvl){
                    starIconsImage[i].gameObject.SetActive(true);
                }else{
                    starIconsImage[i].gameObject.SetActive(false);
                }

				starSlotsImage[i].gameObject.SetActive(true);
			}
		}

		public void UpgradeAnimation()
		{
			// Index level - 1 picks the newest star, so level must already hold the upgraded value
			// and be at least 1.
			RoutineManager.Core.startRoutine(UpgradeRoutine(starIconsImage[level - 1].transform));
		}

		private IEnumerable UpgradeRoutine(Transform whichStar)
		{
            DarkTonic.MasterAudio.MasterAudio.PlaySound( "upgrade_bought_start" );

            whichStar.gameObject.SetActive(false);
            yield return 0.4f;
            whichStar.gameObject.SetActive(true);

			Vector3 size = whichStar.localScale;
			// The star reappears four times larger and turned 90 degrees about z, then tweens back
			// to its own scale and upright rotation over 0.3 seconds.
			whichStar.localScale = size * 4;

			whichStar.localRotation = Quaternion.Euler(Vector3.forward * 90);

			Go.to(whichStar, 0.3f, new GoTweenConfig()
                                    .scale(size)
                                    .localRotation(Quaternion.Euler(Vector3.zero))
                                    .setEaseType(GoEaseType.SineIn));

            DarkTonic.MasterAudio.MasterAudio.PlaySound("upgrade_bought_star_fly");

			yield return 0.3f;

			transform.shake(0.3f, Vector3.one * 25, GoShakeType.Position, 1, true);

			Vector3 pos = whichStar.localPosition;
			// The particle is moved under the star horizontally, with y set to 0 and its own z
			// kept.
			yellowParticle.transform.localPosition = new Vector3(pos.x, 0, yellowParticle.transform.localPosition.z);

			yellowParticle.Clear();
			yellowParticle.Play();

            DarkTonic.MasterAudio.MasterAudio.PlaySound( "upgrade_bought_star_hit" );
        }

        public override void Enable ()
        {
            base.Enable ();
        }

        public override void Disable ()
        {
            base.Disable ();
        }
	}
}
