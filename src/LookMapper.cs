/*
 * Keeps one scene-wide instance that maps ImageType values, or their names as strings, to sprites
 * in the Images array.
 */
using UnityEngine;

public class LookMapper : MonoBehaviour
{
	public enum ImageType
	{
		None,
		Coin,
		Magnet,
		StackOfCoins,
		BunchOfEdgars,
        PurpleBackground,
        YellowBackground,
        HeapOfCoins,
        BagOfCoins,
        ChestOfCoins,
        VaultOfCoins,
        ShelfOfEdgars,
        CaseOfEdgars,
        VaultOfEdgars,
        StarterPack,
		Facebook,
		Instagram,
		Twitter,
        WhiteSlice,
		BlueSlice,
		Supergirl,
		BouncyShoes,
		DoubleCoin,
		FameBooster,
	}
	
    public static LookMapper          instance           = null;
    public Sprite                     []Images           = new Sprite[]{};
    
	void Awake ()
    {
		// A second LookMapper destroys only its own component, so the first stays the shared
		// instance.
		if( instance == null )
        {
    		instance = this;
        }
        else
        {
            Destroy(this);
        }
	}
			
	public Sprite GetImage(ImageType type)
    {
        // Each value is shifted down by one, so Images[0] is the Coin sprite and None gives index
        // -1, which throws.
        return Images[(int)type - 1];
	}
	
	public Sprite GetImage(string type)
	{
		// Enum.Parse is case-sensitive here and throws on any name that is not an ImageType
		// member.
		ImageType imageType = (ImageType)System.Enum.Parse(typeof(ImageType), type);
		return Images[(int)imageType - 1];
	}
}
