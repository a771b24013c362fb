/*
 * Makes the indicator's x scale swing between about -0.1 and 1, changing by 1/48 at each frame
 * end, for as long as this object is enabled.
 */
using UnityEngine;
using System.Collections;

public class pulseHeart : MonoBehaviour {

    bool dir;
    float min = -0.1f;
    float max = 1;
    Vector3 delta;
    [SerializeField] Transform loadingIndicator;

    void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(Pulse());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator Pulse() {
        delta = Vector3.right / 48f;
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (dir)
            {
                loadingIndicator.localScale += delta;

                // The limit is checked after the step, so the scale can pass it by up to one step
                // before turning.
                if (loadingIndicator.localScale.x > max)
                {
                    dir = false;
                }

            }
            else {
                loadingIndicator.localScale -= delta;

                if (loadingIndicator.localScale.x < min)
                {
                    dir = true;
                }
            }
        }

    }
}
