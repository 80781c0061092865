/*
 * Snaps a horizontal row of nodes so that a chosen node settles under a centre marker. While
 * Dragging is true, Update picks the node whose world x is closest to the centre. Otherwise, it
 * eases the scroll panel toward the position that puts the chosen node at the panel's origin.
 * Every frame it also writes each node's offset from that origin, in units of node spacing, into
 * translatedValues. CreateNodes must run first, and SlideToNode sets the target directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FeelGoodScroller : MonoBehaviour {
    public RectTransform holderPanel;
    public RectTransform scrollPanel;
    public RectTransform center;
    public RectTransform[] nodes;

    /// <summary>
    /// For example, with the panel at x = -400, node 2 (x = 400) gives 0 and node 3 gives 1.
    /// </summary>
    public float[] translatedValues;

    [Header("Test")]
    public int nodesToCreate = 8;

    public bool Dragging { get; set; }

    public bool wasDragging;

    public RectTransform closestNode;

    public int idMin;
    public float distMin;

    public float nodeToSlidePosX;

	// Use this for initialization
	void Start () 
    {
    }

    public void CreateNodes(int nodesAmount)
    {
        nodes = new RectTransform[nodesAmount];
        translatedValues = new float[nodesAmount];

        for (int i = 0; i < nodes.Length; i++)
        {
            GameObject gameObj = new GameObject();
            nodes[i] = gameObj.AddComponent<RectTransform>();
            gameObj.name = "Node" + i;
            gameObj.transform.SetParent(this.scrollPanel);
            gameObj.transform.localPosition = Vector3.zero;
            gameObj.transform.localScale = Vector3.one;

            // A spacing of 200 must match the divisor used for translatedValues in Update.
            nodes[i].anchoredPosition = Vector2.right * 200 * i;
        }

    } 
	
	// Update is called once per frame
	void Update ()
    {
        // Nothing happens until CreateNodes has filled the array.
        if (nodes == null || nodes.Length == 0)
            return;

        if (Dragging)
        {
            idMin = 0;
            distMin = Mathf.Abs(center.position.x - nodes[0].position.x);

            for (int i = 1; i < nodes.Length; i++)
            {
                float currentDist = Mathf.Abs(center.position.x - nodes[i].position.x);
                if (currentDist < distMin)
                {
                    distMin = currentDist;
                    idMin = i;
                }
            }
        }
        else
        {
            // Negates the node's x so the node lands at the panel origin; node 3 at x = 600 gives
            // a target of -600.
            LerpToPosition(-nodes[idMin].anchoredPosition.x);
        }

        for (int i = 0; i < translatedValues.Length; i++)
        {
            translatedValues[i] = (scrollPanel.anchoredPosition.x + nodes[i].anchoredPosition.x) / 200;
        }

        wasDragging = Dragging;
    }

    void LerpToPosition(float xPos)
    {
        Vector2 newPos = Vector2.zero;
        // At 60 fps, the factor is about 0.083, so each frame covers roughly 8% of the remaining
        // gap and slows as it nears the target.
        newPos.x = Mathf.Lerp(scrollPanel.anchoredPosition.x, xPos, 5 * Time.deltaTime);
        newPos.y = scrollPanel.anchoredPosition.y;
        scrollPanel.anchoredPosition = newPos;
    }

    public void SlideToNode(int whichNode)
    {
        // Only takes effect while Dragging is false, because the next dragging frame recomputes
        // idMin.
        idMin = whichNode;
    }
}
