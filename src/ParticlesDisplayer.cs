/*
 * Recentres the assigned image at its anchor each time this object is enabled.
 */
using UnityEngine;

public class ParticlesDisplayer : MonoBehaviour
{

    [SerializeField]
    private RectTransform imageTransform;

    private void OnEnable() {
        ResetPosition();
    }

    public void ResetPosition() {
        imageTransform.anchoredPosition = Vector2.zero;
    }
}
