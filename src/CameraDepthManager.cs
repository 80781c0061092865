/*
 * Tracks a set of cameras and keeps a stack of snapshots of their active flags, so that a group of
 * cameras can be shown while all tracked ones are hidden, and the earlier state restored later.
 * Activate pushes a snapshot, hides every tracked camera's GameObject and subscribes the given
 * cameras. Deactivate unsubscribes those cameras and pops the newest snapshot through LoadState,
 * which writes the saved flags back onto the same entries. Snapshots copy the recorded active
 * flags, not the live hierarchy, and UpdateStates refreshes those flags. Activate and Deactivate
 * calls must nest in last-in, first-out order, because each LoadState consumes only the newest
 * snapshot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CamDepthController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so callers such as CamDepthSubscriber must reach it after this object has
    /// woken.
    /// </summary>
    public static CamDepthController instance;

    public List<CamDepthData> permaCams = new List<CamDepthData>();

    /// <summary>
    /// Used as a stack: SaveState appends to the end and LoadState reads and removes the last
    /// element.
    /// </summary>
    public List<CamDepthState> savedStates = new List<CamDepthState>();

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void SaveState()
    {
        CamDepthState camState = new CamDepthState();
        camState.cameras = new Dictionary<CamDepthData, CamDepthData>();

        for (int i = 0; i < permaCams.Count; i++)
        {
            // The live entry is the key and a copy is the value, so later changes to the entry's
            // active flag leave the snapshot intact.
            camState.cameras.Add(permaCams[i], new CamDepthData(permaCams[i]));
        }

        savedStates.Add(camState);
    }

    public void LoadState()
    {
        // If no snapshot exists, for example Deactivate without a matching Activate, it logs an
        // error and changes nothing.
        if (savedStates.Count <= 0)
        {
            Debug.LogError("couldnt load stuff");
            return;
        }

        // Keys match by reference, since CamDepthData does not override Equals. A camera destroyed
        // since the save is skipped here and dropped below.
        foreach (KeyValuePair<CamDepthData, CamDepthData> cd in savedStates[savedStates.Count - 1].cameras)
        {
            if (cd.Key.camera == null)
            {
                continue;
            }
            cd.Key.active = cd.Value.active;
            cd.Key.UpdateCamera();
        }

        // Each state object is added only once, so this drops the snapshot that was just applied.
        savedStates.Remove(savedStates[savedStates.Count - 1]);

        // Iterates backwards so that removing an entry does not skip the one after it.
        for (int i = permaCams.Count - 1; i >= 0; i--)
        {
            if (permaCams[i].camera == null)
            {
                permaCams.Remove(permaCams[i]);
            }
        }
    }

    public void UpdateStates()
    {
        for (int i = 0; i < permaCams.Count; i++)
        {
           if (permaCams[i].camera != null)
           {
               permaCams[i].active = permaCams[i].camera.gameObject.activeInHierarchy;
           }
        }
    }

    public void Subscribe(Camera cam)
    {
        // Subscribing the same camera twice adds two entries; Unsubscribe removes all of them.
        CamDepthData cdd = new CamDepthData();
        cdd.name = cam.gameObject.name;
        cdd.camera = cam;
        cdd.active = cam.gameObject.activeInHierarchy;

        permaCams.Add(cdd);
    }

    public void Unsubscribe(Camera cam)
    {
        for (int i = permaCams.Count - 1; i >= 0; i--)
        {
            if (permaCams[i].camera == cam)
            {
                permaCams.Remove(permaCams[i]);
            }
        }
    }

    public void Activate(params Camera[] cams)
    {
        // The snapshot must be taken before hiding, or LoadState would restore the hidden state.
        SaveState();

        for(int i = 0; i < permaCams.Count; i++)
        {
            if (permaCams[i].camera != null)
            {
                // Only the GameObject is deactivated; the entry's recorded active flag keeps its
                // earlier value.
                permaCams[i].camera.gameObject.SetActive(false);
            }
        }

        // These are subscribed after the hide loop, so they stay visible and are not keys in the
        // snapshot just pushed.
        for(int i = 0; i < cams.Length; i++)
        {
            Subscribe(cams[i]);
        }
    }

    public void Deactivate(params Camera[] cams)
    {
        for(int i = 0; i < cams.Length; i++)
        {
            for(int b = permaCams.Count - 1; b >= 0; b--)
            {
                if(permaCams[b].camera == cams[i])
                {
                    permaCams.Remove(permaCams[b]);
                }
            }
        }

        // Cameras subscribed after the snapshot are not restored by LoadState; only the snapshot's
        // keys are.
        LoadState();
    }
}

[System.Serializable]
public class CamDepthData
{
    public string name;
    public Camera camera;
    public bool active;

    public CamDepthData()
    {

    }

    public CamDepthData(CamDepthData cdd)
    {
        name = cdd.name;
        camera = cdd.camera;
        active = cdd.active;
    }

    public void UpdateCamera()
    {
        // Throws if the camera has been destroyed, so LoadState checks for that first.
        camera.gameObject.SetActive(active);
    }
}

[System.Serializable]
public class CamDepthState
{
    /// <summary>
    /// Keys are the live tracked entries, and values are copies taken at save time.
    /// </summary>
    public Dictionary<CamDepthData, CamDepthData> cameras;

    public CamDepthState()
    {

    }
}
