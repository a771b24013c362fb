/*
 * Turns the linked particle camera on while this component is enabled, and off again when it is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement : MonoBehaviour
{
    [SerializeField]
    private GameObject particleCamera;

    private void OnEnable()
    {
        particleCamera.SetActive(true);
    }

    private void OnDisable()
    {
        particleCamera.SetActive(false);
    }
}
