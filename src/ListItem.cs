/*
 * Base component for a list entry: stores its order and config data, offers empty Populate and
 * UpdateView hooks for subclasses, and toggles a flag.
 */
using UnityEngine;
using TabTale;


public class ListItem : MonoBehaviour
{
    public int order;
    public ItemConfigData itemConfigData;
    public bool enabled = true;

    private void Start()
    { 
    }

    virtual public void Populate(){}

    virtual public void UpdateView(){}

    virtual public void Disable()
    {
        this.enabled = false;
    }

    virtual public void Enable()
    {
        this.enabled = true;
    }


}
