/*
 * Loads a list of remote images by starting one coroutine per URL through the injected routine
 * runner. Each image is reported to the callback as a sprite together with its list index. Nothing
 * starts unless the social network is logged in. The downloads run side by side, so callbacks can
 * arrive in any order, and the index is what ties a sprite to its URL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TabTale;

public class PictureLoadingManager
{
    public delegate void CallbackEventHandler(Sprite sprite, int index);

    [Inject]
    public RemoteImageService remoteImageService { get; set; }
    [Inject]
    public ISocialNetworkService socialNetwork { get; set; }
    [Inject]
    public IRoutineRunner routineRunner { get; set; }

    public void LoadImages(List<string> urls, CallbackEventHandler loadingFinishedCallback)
    {
        if (socialNetwork.IsLoggedIn)
        {
            int countUrls = urls.Count;
            for (int i = 0; i < countUrls; ++i)
            {
                routineRunner.StartCoroutine(LoadImage(urls[i], i, loadingFinishedCallback));
            }
        }
    }
    
    private IEnumerator LoadImage(string photoUrl, int index, CallbackEventHandler loadingFinishedCallback)
    {
            Sprite loadedSprite = null;
		
        // A null or empty URL yields no callback at all for that index.
        if (!string.IsNullOrEmpty(photoUrl))
        {
            WWW www = remoteImageService.getCachedWWW(photoUrl);
            yield return www;

            if (null != www) {
                Texture2D tex = www.texture;
                // The sprite covers the whole texture, with its pivot at the centre.
                loadedSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }

            if (loadingFinishedCallback != null) {
                loadingFinishedCallback(loadedSprite, index);
            }
        }
    }

}
