/*
 * Turns the host solver's slow mode on while the pointer is over this object and off when it
 * leaves.
 */
using UnityEngine;

public class SlowAreaProbe : MonoBehaviour
{
    public GameSolver itsHost;

    void OnMouseEnter()
    {
        itsHost.SetSlowMode(true);
    }

    void OnMouseExit()
    {
        itsHost.SetSlowMode(false);
    }
}
