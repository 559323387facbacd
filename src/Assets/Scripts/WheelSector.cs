/*
 * Holds per-sector data set in the inspector: a count, a prize name and a sprite.
 */
using UnityEngine;

public class WheelSector : MonoBehaviour
{
    public int count;
    public string prizeName;
    public Sprite image;
}
