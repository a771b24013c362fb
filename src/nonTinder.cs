/*
 * Shows one item, chosen by rack, on a card: it fills the card through _Rack, sets the title
 * through UIEventHandler and loads the item's image from DataStream in a coroutine. Enabling the
 * object resets the card parent's position and rotation and repeats that setup, so a changed rack
 * shows only after SetMatch or a re-enable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class nonTinder : MonoBehaviour
{

    [SerializeField] GameObject mainImage;
    private DataStream data;
    private TextParser parser;
    private UIEventHandler uiHandler;
    private DynamicImageLoader dynamicImageMain;
    public Image mainImageImage;
    public int currentMatch = -1;

    public int rack;
    [SerializeField] Sprite emptyRack;

    private Vector2 origin;

    void Start() {
        origin = mainImage.GetComponent<RectTransform>().anchoredPosition;
    }

    void OnEnable()
    {
        // Start runs after the first OnEnable, so on the first enable origin still holds its
        // default zero.
        mainImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = origin;
        mainImage.transform.parent.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
        dynamicImageMain = mainImage.GetComponent<DynamicImageLoader>();
        mainImageImage = mainImage.GetComponent<Image>();
        uiHandler = FindObjectOfType<UIEventHandler>();
        data = FindObjectOfType<DataStream>();
        parser = FindObjectOfType<TextParser>();

        SetMatch();
    }

    public void UpdateText()
    {
        string title = parser.GetTitle(rack);
        uiHandler.NonTinderTitel(title);
    }

    public int Advance() {
        currentMatch += 1;
        // currentMatch starts at -1, so the first call returns 0.
        return currentMatch;
    }

    public void SetMatch() {
        mainImage.GetComponent<_Rack>().SetRack(rack, parser.GetTitle(rack), parser.GetFirstSentence(rack), parser.GetExhibitText(rack), new Sprite[2], null);
        UpdateText();
        UpdateImages();
    }

    private IEnumerator LoadImage(Image target, string filename, int delay)
    {
        // The layout group is switched off while the image loads and on again once the sprite is
        // set.
        transform.Find("Bilder").Find("Sprechblase").GetComponent<VerticalLayoutGroup>().enabled = false;
        while (delay > 0)
        {
            yield return new WaitForEndOfFrame();
            delay--;
        }
        Sprite s = data.LoadImageFromFile(filename);
        // A file that fails to load shows the empty-rack sprite.
        if (s == null)
        {
            s = emptyRack;
        }
        target.sprite = s;
        transform.Find("Bilder").Find("Sprechblase").GetComponent<VerticalLayoutGroup>().enabled = true;
    }

    public void UpdateImages()
    {
        // Stopping older loads keeps a slower earlier image from replacing this one; the previous
        // texture is destroyed unless it belongs to the shared empty-rack sprite.
        StopAllCoroutines();
        if (mainImageImage.sprite != null && mainImageImage.sprite != emptyRack)
        {
            Destroy(mainImageImage.sprite.texture);
        }
        mainImageImage.sprite = null;
        
        StartCoroutine(LoadImage(mainImageImage, parser.GetImageName(rack), 1));
        if (!mainImage.activeSelf) {
            mainImage.SetActive(true);
        }
        Resources.UnloadUnusedAssets();
    }

 }
