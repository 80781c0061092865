/*
 * Builds sprite-based number labels for a map button: a level number, or a gate's stars/total
 * counter, plus an optional friend picture and mystery box. Each digit is a copy of the number
 * prefab held by the MapManager passed in, placed relative to this object's x and z, scaled, given
 * a digit sprite and parented under the caller's object. Up to seven digit objects are tracked in
 * the number1-number7 fields, and each setNumber or setGateNumbers call destroys the previous set
 * first. The friend picture reuses the assigned friendPictureObject, while the mystery box is a
 * new prefab copy that destroyMysteryBox can remove.
 */
using UnityEngine;
namespace TabTale.RunnerCore.HollywoodRush
{
    public class LevelNumberScipt : MonoBehaviour
    {
        public const float TEXT_SIZE_NORMAL = 1.14f;
        public const float TEXT_SIZE_SCALE = 1.09f;
        public const float TEXT_SIZE_GATE = 1.27f;
        public const float TEXT_Y_NORMAL = 0.67f;
        public const float TEXT_Y_RAISED = 1.1f;
        public const float TEXT_Y_GATE = 6.12f;
        public const float TEXT_ROTATION_GATE = 45f;

        public const float FRIEND_PICTURE_DELTAX = 3f;
        public const float FRIEND_PICTURE_SIZE = 4f;
        public const int MAX_PICTURES = 1;


        public GameObject friendPictureObject;
        public GameObject mysteryBoxObject;
        public bool isGate = false;
        public bool isUnlocked = false;
        public bool canOpenLockedGateMenu = false;
        public bool doNotShowNumbers = false;
        public int stars = 0;
        public int totalStars = 0;

        private GameObject mysteryBox;
        /// <summary>
        /// Digit slots: setNumber uses number1-number3, with a lone digit in number2;
        /// setGateNumbers uses number1-number3 for the star count's hundreds, tens and units,
        /// number4 for the slash and number5-number7 for the total's digits.
        /// </summary>
        private GameObject number1 = null;
        private GameObject number2 = null;
        private GameObject number3 = null;
        private GameObject number4 = null;
        private GameObject number5 = null;
        private GameObject number6 = null;
        private GameObject number7 = null;
        /// <summary>
        /// Private and only incremented, so once MAX_PICTURES pictures are placed,
        /// instantiatePicture returns null for the rest of this component's life.
        /// </summary>
        private int currentPictures = 0;

        // Use this for initialization
        void Awake()
        {
            // Forces these flags off on load, overriding inspector values, so callers must set
            // them after Awake.
            isGate = false;
            isUnlocked = false;
            canOpenLockedGateMenu = false;
            doNotShowNumbers = false;
        }

        /// <summary>
        /// Centers 0-999 on this object's x and shrinks digits as their count grows: one digit at
        /// scale 1.14*1.09, two at 1.14 with offsets ±0.42, three at 1.14/1.09 with offsets -0.7,
        /// 0, +0.7. Other values leave the label empty, as the old digits are already cleared.
        /// </summary>
        public void setNumber(GameObject parent, int number, MapManager digitSpritesReference, bool raised)
        {
            // raised lifts the digits from y 0.67 to 1.1; y is a world height, not relative to the
            // parent.
            float textY = TEXT_Y_NORMAL;
            if (raised)
            {
                textY = TEXT_Y_RAISED;
            }
            clearNumberObjects();
            if (number >= 0 && number < 10)
            {
                number2 = instantiateNumber(parent, number, 0, textY, TEXT_SIZE_NORMAL * TEXT_SIZE_SCALE, digitSpritesReference);
            }
            else if (number >= 10 && number < 100)
            {
                // Example: 47 gives 4 at x-0.42 and 7 at x+0.42.
                number1 = instantiateNumber(parent, number / 10, 0 - 0.420f, textY, TEXT_SIZE_NORMAL, digitSpritesReference);
                number2 = instantiateNumber(parent, number % 10, 0 + 0.420f, textY, TEXT_SIZE_NORMAL, digitSpritesReference);
            }
            else if (number >= 100 && number < 1000)
            {
                number1 = instantiateNumber(parent, number / 100, 0 - 0.700f, textY, TEXT_SIZE_NORMAL / TEXT_SIZE_SCALE, digitSpritesReference);
                number2 = instantiateNumber(parent, (number / 10) % 10, 0, textY, TEXT_SIZE_NORMAL / TEXT_SIZE_SCALE, digitSpritesReference);
                number3 = instantiateNumber(parent, number % 10, 0 + 0.700f, textY, TEXT_SIZE_NORMAL / TEXT_SIZE_SCALE, digitSpritesReference);
            }
        }

        /// <summary>
        /// Star digits end at +0.24 and extend leftwards by 0.9 per digit, the slash sits at +1.14,
        /// and total digits start at +1.94 and extend rightwards by 0.9. Counts outside 0-999 get
        /// no digits, but both counts are stored either way.
        /// </summary>
        public void setGateNumbers(GameObject parent, int stars, int totalStars, MapManager digitSpritesReference)
        {
            this.stars = stars;
            this.totalStars = totalStars;
            clearNumberObjects();
            // With doNotShowNumbers set, old digits are cleared and nothing is drawn; otherwise
            // -999 below is the value instantiateNumber turns into the slash sprite.
            if (!doNotShowNumbers)
            {
                //Slash
				number4 = instantiateNumber(parent, -999, TEXT_SIZE_NORMAL, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
				
                //Completed stars:
                if (stars >= 0 && stars < 10)
                {
					number3 = instantiateNumber (parent, stars, 0 +0.240f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
                }
                if (stars >= 10 && stars < 100)
                {
					// Example 12/150: 1 at -0.66, 2 at +0.24, slash at +1.14, then 1, 5, 0 at
					// +1.94, +2.84, +3.74.
					number3 = instantiateNumber (parent, stars % 10, 0 +0.240f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
					number2 = instantiateNumber (parent, stars / 10, 0-0.660f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
                }
                if (stars >= 100 && stars < 1000)
                {
					number3 = instantiateNumber (parent, stars % 10, 0 +0.240f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
					number2 = instantiateNumber (parent, (stars / 10) % 10, 0-0.660f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
					number1 = instantiateNumber (parent, stars / 100, 0-1.560f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
                }

                //Total stars:
                if (totalStars >= 0 && totalStars < 1000)
                {
                    if (totalStars >= 0 && totalStars < 10)
                    {
						number5 = instantiateNumber (parent, totalStars, 1.940f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
                    }
                    if (totalStars >= 10 && totalStars < 100)
                    {
						number5 = instantiateNumber(parent, totalStars/10, 1.940f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
						number6 = instantiateNumber(parent, totalStars%10, 2.840f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
                    }
                    if (totalStars >= 100 && totalStars < 1000)
                    {
						number5 = instantiateNumber(parent, totalStars/100, 1.940f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
						number6 = instantiateNumber(parent, (totalStars/10)%10, 2.840f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
						number7 = instantiateNumber(parent, totalStars%10, 3.740f, TEXT_Y_GATE, TEXT_SIZE_GATE, digitSpritesReference);
                    }
                }
				// Tilts each created piece 45 degrees about the X axis, the same angle used for
				// the friend picture.
				if (number1 != null)
				{
					number1.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);		
				}
				if (number2 != null)
				{
					number2.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);		
				}
				if (number3 != null)
				{
					number3.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);		
				}
				if (number4 != null)
				{
					number4.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);		
				}
				if (number5 != null)
				{
					number5.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);		
				}
				if (number6 != null)
				{
					number6.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);		
				}
				if (number7 != null)
				{
					number7.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);		
				}
			}
        }

        /// <summary>
        /// Unity carries out Destroy at the end of the current frame, not immediately.
        /// </summary>
        private void clearNumberObjects()
        {
            if (number1 != null)
            {
                Destroy(number1);
            }
            if (number2 != null)
            {
                Destroy(number2);
            }
            if (number3 != null)
            {
                Destroy(number3);
            }
            if (number4 != null)
            {
                Destroy(number4);
            }
            if (number5 != null)
            {
                Destroy(number5);
            }
            if (number6 != null)
            {
                Destroy(number6);
            }
            if (number7 != null)
            {
                Destroy(number7);
            }
        }

        /// <summary>
        /// Digits 1-9 get their own sprite, -999 the slash, and any other value, including 0, keeps
        /// digit0. The copy sits at this object's x plus deltaX and its z, at world height y, with
        /// the prefab's rotation and a uniform scale of size.
        /// </summary>
        private GameObject instantiateNumber(GameObject parent, int digit, float deltaX, float y, float size, MapManager digitSpritesReference)
        {
            Sprite sprite = digitSpritesReference.digit0;
            if (digit == 1)
            {
                sprite = digitSpritesReference.digit1;
            }
            else if (digit == 2)
            {
                sprite = digitSpritesReference.digit2;
            }
            else if (digit == 3)
            {
                sprite = digitSpritesReference.digit3;
            }
            else if (digit == 4)
            {
                sprite = digitSpritesReference.digit4;
            }
            else if (digit == 5)
            {
                sprite = digitSpritesReference.digit5;
            }
            else if (digit == 6)
            {
                sprite = digitSpritesReference.digit6;
            }
            else if (digit == 7)
            {
                sprite = digitSpritesReference.digit7;
            }
            else if (digit == 8)
            {
                sprite = digitSpritesReference.digit8;
            }
            else if (digit == 9)
            {
                sprite = digitSpritesReference.digit9;
            }
            else if (digit == -999)
            {
                sprite = digitSpritesReference.slash;
            }
            GameObject textObject = (GameObject)Instantiate(digitSpritesReference.numberPrefab, new Vector3(gameObject.transform.position.x + deltaX, y, gameObject.transform.position.z), digitSpritesReference.numberPrefab.transform.rotation);
            textObject.transform.localScale = new Vector3(size, size, size);
            textObject.GetComponent<SpriteRenderer>().sprite = sprite;
            // Setting transform.parent keeps the world position and scale just applied.
            textObject.transform.parent = parent.transform;
            return textObject;
        }

        /// <summary>
        /// Shows the caller's texture on friendPictureObject as a center-pivot sprite; returns null
        /// when the limit is reached or no picture object is assigned.
        /// </summary>
        public GameObject instantiatePicture(GameObject parent, Texture2D picture, MapManager digitSpritesReference)
        {
            if (currentPictures < MAX_PICTURES)
            {
                if (null != friendPictureObject)
                {
                    Sprite pictureSprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
                    friendPictureObject.SetActive(true);
                    // Detaching first makes the scale of 4 a world scale, which reparenting then
                    // keeps.
                    friendPictureObject.transform.parent = null;
                    friendPictureObject.transform.localScale = new Vector3(FRIEND_PICTURE_SIZE, FRIEND_PICTURE_SIZE, FRIEND_PICTURE_SIZE);
                    friendPictureObject.GetComponent<SpriteRenderer>().sprite = pictureSprite;
                    friendPictureObject.transform.rotation = Quaternion.Euler(TEXT_ROTATION_GATE, 0, 0);
                    friendPictureObject.transform.parent = parent.transform;
                    currentPictures++;
                    return friendPictureObject;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Needs both friendPictureObject and mysteryBoxObject; the copy takes mysteryBoxObject's x
        /// and z at height 0.28, the picture's rotation and scale 2.5, and joins the picture's
        /// current parent, which is the one given to instantiatePicture once that has run.
        /// </summary>
        public GameObject instantiateMysteryBox(GameObject parent, MapManager digitSpritesReference)
        {
            if (null != friendPictureObject && null != mysteryBoxObject)
            {
                mysteryBox = (GameObject)Instantiate(digitSpritesReference.mysteryBoxPrefab
                                                     , new Vector3(mysteryBoxObject.transform.position.x, 0.28f, mysteryBoxObject.transform.position.z)
                                                     , friendPictureObject.transform.rotation);
                mysteryBox.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                mysteryBox.transform.parent = friendPictureObject.transform.parent;
                return mysteryBox;
            }
            return null;
        }

        /// <summary>
        /// Removes only the box from the latest instantiateMysteryBox call, if any.
        /// </summary>
        public void destroyMysteryBox()
        {
            if (null != mysteryBox)
            {
                Destroy(mysteryBox);
            }
        }
    }
}
