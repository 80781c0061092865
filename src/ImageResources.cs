/*
 * Exposes three background sprites through a static field that holds this component once Start
 * runs and is null before that.
 */
using UnityEngine;

public class ImageResources : MonoBehaviour {

    public Sprite backgroundGreen;
    public Sprite backgroundYellow;
    public Sprite backgroundPink;

    static public ImageResources getImgRes = null;
       

    // Use this for initialization
    void Start () {
        getImgRes = this;
    }
}
