using UnityEngine;

public class VisibleChecker : MonoBehaviour {

    void OnBecameVisible()
    {
        gameObject.SetActive(true);
    }

    void OnBecameInvisible()
    {
        gameObject.SetActive(false);
    }
}
