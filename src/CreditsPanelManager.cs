/*
 * Opens a credits panel by loading a prefab from Resources and instantiating it, and closes it
 * either from a close button or through the injected back-button manager. Start stores the live
 * component in a static field and registers HideAndRemove as a back-button handler. Both close
 * paths end in a delayed Destroy, and OnDestroy clears the static references and unregisters the
 * handler.
 */
using TabTale;
using UnityEngine;

public class CreditsPanelManager : GameView {

    /// <summary>
    ///  pannel
    /// </summary>
    static private GameObject prefabCredits = null;
    static private GameObject CreditsPanelGameObj = null;

    private static CreditsPanelManager instanc = null;



    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        instanc = this;
        backButonClick.AddBackButtonHandler(instanc.HideAndRemove);
    }
    [Inject]
    public BackButtonManager backButonClick { get; set; }



    /// <summary>
    ///  create pannel 
    /// </summary>
    static public void OpenCreditsPanel()
    {

        prefabCredits = Resources.Load("Credits/CreditsPanel") as GameObject;
        CreditsPanelGameObj = Instantiate(prefabCredits);
        CreditsPanelGameObj.name = "CreditsPanel";


    }
    public void OnCloseClickButton()
    {
        backButonClick.RemoveBackButtonHandler(HideAndRemove);
        DistroyPanel();
    }



    /// <summary>
    /// Back-button handler that schedules the panel's destruction and returns true.
    /// </summary>
    public bool HideAndRemove()
    {
        DistroyPanel();
        return true;
    }
    void DistroyPanel()
    {
        // The object is destroyed after 0.3 seconds rather than at once.
        Destroy(gameObject, 0.3f);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        instanc = null;
        prefabCredits = null;
        CreditsPanelGameObj = null;
        backButonClick.RemoveBackButtonHandler(HideAndRemove);
    }
}
