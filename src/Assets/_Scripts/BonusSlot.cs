// The project's own class: a bonus slot in the shop's slot window; shows its lock
// while the slot is not bought.
using UnityEngine;
using UnityEngine.UI;

public class BonusSlot : MonoBehaviour
{
    public Image lockImage;

    public void SetLockState(bool locked)
    {
        // Only the image is disabled; the slot object stays active.
        lockImage.enabled = locked;
    }
}
