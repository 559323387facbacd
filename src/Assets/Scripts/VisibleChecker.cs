using UnityEngine;

/// <summary>
/// While no camera sees this object, every other behaviour on it is switched off.
/// </summary>
public class VisibleChecker : MonoBehaviour {

    void OnBecameVisible()
    {
        foreach (Behaviour behaviour in GetComponents<Behaviour>()) if (behaviour != this) behaviour.enabled = true;
    }

    void OnBecameInvisible()
    {
        foreach (Behaviour behaviour in GetComponents<Behaviour>()) if (behaviour != this) behaviour.enabled = false; // the renderer stays on to report visibility again
    }
}
