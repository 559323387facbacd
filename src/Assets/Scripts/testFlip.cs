/*
 * Endlessly alternates two images, tilting the current one about x from 0 to -90 degrees at 90
 * degrees per second, then sending it behind its siblings and resetting it flat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class testFlip : MonoBehaviour
{
    public Image firstImage, secondImage;
    private bool check;

    private void Start()
    {
        StartCoroutine(Flip());
    }

    IEnumerator Flip()
    {
        while (true)
        {
            // check starts false, so secondImage flips first.
            var currentImage = check ? firstImage : secondImage;
            currentImage.gameObject.SetActive(true);
            float angle = 0;
            // Takes about one second; the last step can overshoot -90 by up to one frame's
            // rotation.
            while (angle > -90)
            {
                angle -= Time.deltaTime * 90;
                currentImage.GetComponent<RectTransform>().localEulerAngles = new Vector3(angle, 0, 0);
                yield return null;
            }
            currentImage.gameObject.transform.SetSiblingIndex(0);
            currentImage.gameObject.SetActive(false);
            currentImage.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            currentImage.gameObject.SetActive(true);
            check = !check;
        }
    }
}
