/*
 * Removes its object after a delay or when OnAnimationEnd runs, either through the Recycler pool
 * or with Destroy.
 */
using UnityEngine;

public class Destructor : MonoBehaviour
{
    public float destructionDelay;
    public bool useRecycler;

    void OnEnable()
    {
        // With a delay of zero or less nothing is scheduled, and only OnAnimationEnd triggers
        // removal.
        if (destructionDelay > 0)
        {
            Invoke("Destruct", destructionDelay);
        }
    }

    void Destruct()
    {
        if (useRecycler)
        {
            Recycler.Instance.Recycle(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnAnimationEnd()
    {
        Destruct();
    }
}
