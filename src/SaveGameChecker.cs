/*
 * Shows a blocking progress dialog while model sync runs. Init subscribes to the injected start
 * and completed signals. The start handler creates the dialog from the "UpdatingGameProgress"
 * resource, and the completed handler destroys it.
 */
using System;
using TabTale;
using UnityEngine;

public class SaveGameChecker
{
	private GameObject dialogObject;

    [Inject]
    public ModelSyncStartSignal startModelSyncSignal { get; set; }
    [Inject]
    public ModelSyncCompletedSignal completeModalSyncSignal { get; set; }

    [PostConstruct]
    public void Init()
	{
        startModelSyncSignal.AddListener(OnSyncStart);
        completeModalSyncSignal.AddListener(OnSyncComplete);
	}

	private void OnSyncStart()
	{
		Debug.LogWarning(">>>> Progress updater: UPDATE STARTED");

		// Repeated start signals reuse the open dialog, and DontDestroyOnLoad keeps it on screen
		// across scene loads until sync completes.
		if(dialogObject == null)
		{
			GameObject updatingProgressDialogPrefab = Resources.Load("UpdatingGameProgress") as GameObject;
			dialogObject = UnityEngine.Object.Instantiate(updatingProgressDialogPrefab);
			dialogObject.SetActive(true);
			UnityEngine.Object.DontDestroyOnLoad(dialogObject);
		}
	}

	private void OnSyncComplete()
	{
		Debug.LogWarning(">>>> Progress updater: UPDATE COMPLETED");

		if(dialogObject != null)
		{
			UnityEngine.Object.Destroy(dialogObject);
			dialogObject = null;
		}
	}
}
