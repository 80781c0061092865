/*
 * Keyboard harness for RoutineManager: Q starts TestRoutine and keeps its handle, D destroys the
 * routine behind that handle, and R logs whether the handle is null. TestRoutine logs twice and
 * then loops forever, zeroing crap's scale and logging after each yield. TestAsapStart compares
 * startRoutine with startRoutineAsap using Q and R.
 */
using UnityEngine;
using System.Collections;

public class TEST : MonoBehaviour 
{
    public GameObject crap;

    public Routine testRoutine;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        TestShieeet();
    }

    public IEnumerable TestRoutine()
    {
        Debug.LogError("[ROUTINE] bla bla bla " + Time.time);
        yield return 1f;
        Debug.LogError("[ROUTINE] bla bla bla " + Time.time);
        // Never ends by itself; only destroying the routine stops it.
        while(true)
        {
            yield return 1f;
            crap.transform.localScale = Vector3.zero;
            Debug.LogError("huehuehue");
        }
    }

    public void TestShieeet()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Pressing Q again replaces the handle, so D reaches only the most recently started
            // routine.
            testRoutine = RoutineManager.Core.startRoutine(TestRoutine());
        }

        if(Input.GetKeyDown(KeyCode.D))
        {
            RoutineManager.Core.destroyRoutine(testRoutine);
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            // The handle is not cleared after D, so R still reports it as not null.
            if (testRoutine == null)
            {
                Debug.LogError("Routine is null");
            }
            else
            {
                Debug.LogError("Routine is not null");
            }
        }
    }

    public void TestAsapStart()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.LogError("[INPUT] normal " + Time.time);
            RoutineManager.Core.startRoutine(TestRoutine());
        }
        if(Input.GetKeyDown(KeyCode.R))
        {
            Debug.LogError("[INPUT] imeediate " + Time.time);
            RoutineManager.Core.startRoutineAsap(TestRoutine());
        }
    }
}
