/*
 * Switches a button's text colour between normal and highlight as the pointer enters and leaves
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SearchButtonMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    [SerializeField] Color highLightColor;
    [SerializeField] Color normalColor;
    [SerializeField] Text t;

	void OnEnable () {
        if(t == null) {
            // Falls back to a child named Text when none is assigned; if that child is missing,
            // this line throws.
            t = transform.Find("Text").GetComponent<Text>();
        }
        t.color = normalColor;
    }
	
	public void OnPointerEnter (PointerEventData eventData) {
        t.color = highLightColor;
    }

    public void OnPointerExit(PointerEventData eventData) {
        t.color = normalColor;
    }
}
