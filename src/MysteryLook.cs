/*
 * Swaps each body renderer's material between one shared mystery material and the per-renderer
 * materials captured by InitializeDefaultMaterials. That method must run after bodyRenderers is
 * set and before setNormalPreview, so that defaultMaterials has an entry for every index.
 */
using UnityEngine;

public class MysteryLook : MonoBehaviour
{
    public Material mysteryMat;
    public Material[] defaultMaterials;
    public Renderer[] bodyRenderers = new Renderer[0];

    void Start ()
    {
	}

    /// <summary>
    /// Captures each renderer's current material at the same index, and returns this so the call
    /// can be chained.
    /// </summary>
    public MysteryLook InitializeDefaultMaterials()
    {
        defaultMaterials = new Material[bodyRenderers.Length];
        for (var i = 0; i < bodyRenderers.Length;i++)
        {
            defaultMaterials[i] = bodyRenderers[i].material;
        }

        return this;
    }

    public void setMysteryPreview()
    {
        for(var i = 0; i < bodyRenderers.Length;i++)
        {
            bodyRenderers[i].material = mysteryMat;
        }
    }

    public void setNormalPreview()
    {
        for (var i = 0; i < bodyRenderers.Length;i++)
        {
            bodyRenderers[i].material = defaultMaterials[i];
        }
    }
}
