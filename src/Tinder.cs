/*
 * Shows the matches one at a time as a stack of up to three cards. OnEnable caches components and
 * the match list from Matches, then SetMatch fills the main card with the current rack and the
 * second card with the next one. It also updates the title and triggers image loading.
 * UpdateImages frees the textures of the previous sprites, loads new ones from files after a short
 * frame delay, and hides the second and third cards when fewer matches remain. currentMatch
 * indexes matches, and moving past the end shows the end screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Tinder : MonoBehaviour {


    [SerializeField]
    public GameObject mainImage;
    [SerializeField]
    private GameObject secondImage;
    [SerializeField]
    private GameObject thirdImage;
    [SerializeField]
    private GameObject endScreen;
    [SerializeField]
    private Sprite emptyRack;

    private DataStream data;
    private TextParser parser;

    private UIEventHandler uiHandler; 

    private DynamicImageLoader dynamicImageMain;
    private DynamicImageLoader dynamicImageSecond;
    private DynamicImageLoader dynamicImageThird;

    public Image mainImageImage;
    private Image secondImageImage;

    /// <summary>
    /// -1 means not started yet; SetMatch clamps any value below 0 to 0.
    /// </summary>
    public int currentMatch = -1;
    public int[] matches;

    
    // Use this for initialization
    void OnEnable () {
        endScreen.SetActive(false);
        dynamicImageMain = mainImage.GetComponent<DynamicImageLoader>();
        dynamicImageSecond = secondImage.GetComponent<DynamicImageLoader>();
        dynamicImageThird = thirdImage.GetComponent<DynamicImageLoader>();
        mainImageImage = mainImage.GetComponent<Image>();
        secondImageImage = secondImage.GetComponent<Image>();
        uiHandler = FindObjectOfType<UIEventHandler>();
        data = FindObjectOfType<DataStream>();
        parser = FindObjectOfType<TextParser>();

        matches = Matches.GetMatches();

        if (matches == null || matches.Length == 0)
        {
            Debug.LogWarning("No Matches");
        }
        
        SetMatch();
    }

    public void Reset()
    {
        currentMatch = -1;
        transform.Find("TinderInfo").gameObject.SetActive(true);
    }

    public void UpdateText()
    {
        string s = parser.GetTitle(matches[currentMatch]);
        uiHandler.TinderTitel(s);
    }

    /// <summary>
    /// Only moves the index; the cards stay unchanged until SetMatch or UpdateImages runs.
    /// </summary>
    public int Advance()
    {
        currentMatch++;
        return currentMatch;
        
    }

    public void PrevMatch()
    {
        currentMatch--;
        SetMatch();
    }

    public void SetMatch()
    {
        // The back button is hidden on the first match.
        if (currentMatch <= 0)
        {
            currentMatch = 0;
            transform.Find("zurück").gameObject.SetActive(false); 
        }
        else
        {
            transform.Find("zurück").gameObject.SetActive(true);
        }
        // Past the last match only the end screen is shown, and the cards keep their previous
        // content.
        if(currentMatch >= matches.Length)
        {
            endScreen.SetActive(true);
                return;
        }
        int num = matches[currentMatch];
        mainImage.GetComponent<_Rack>().SetRack(num, parser.GetTitle(num), parser.GetFirstSentence(num), parser.GetExhibitText(num), new Sprite[2], null);
        if (currentMatch + 1 < matches.Length)
        {
            num = matches[currentMatch + 1];
            secondImage.GetComponent<_Rack>().SetRack(num, parser.GetTitle(num), parser.GetFirstSentence(num), parser.GetExhibitText(num), new Sprite[2], null);
        }
       
        UpdateText();
        UpdateImages();

    }

    /// <summary>
    /// The speech bubble's layout group is disabled while waiting the given number of frames and
    /// enabled again before the sprite is set. A missing file falls back to the emptyRack
    /// placeholder.
    /// </summary>
    private IEnumerator LoadImage(Image target, string filename, int delay)
    {
        transform.Find("Bilder").Find("Sprechblase").GetComponent<VerticalLayoutGroup>().enabled = false;
        while (delay>0)
        {
            yield return new WaitForEndOfFrame();
            delay--;
        }
        transform.Find("Bilder").Find("Sprechblase").GetComponent<VerticalLayoutGroup>().enabled = true;
        Sprite s = data.LoadImageFromFile(filename);
        if (s == null)
        {
            s = emptyRack;
        }
        target.sprite = s;
        
    }

    public void UpdateImages()
    {
        // Stops pending loads so a slow earlier load cannot overwrite the new sprites.
        StopAllCoroutines();
        
        // Textures of loaded sprites are destroyed to free memory. The shared emptyRack
        // placeholder is kept, since later fallbacks still use it.
        if (mainImageImage.sprite != null && mainImageImage.sprite != emptyRack)
        {
            Destroy(mainImageImage.sprite.texture);
        }
        mainImageImage.sprite = null;

        if (secondImageImage.sprite != null && secondImageImage.sprite != emptyRack)
        {
            Destroy(secondImageImage.sprite.texture);
        }
        secondImageImage.sprite = null;

        // The main image loads after 1 frame and the second after 3. Example: with 5 matches and
        // currentMatch 3, the second card shows match 4 and the third card is hidden because 5 >=
        // 5.
        StartCoroutine(LoadImage(mainImageImage, parser.GetImageName(matches[currentMatch]), 1));
        if (currentMatch + 1 >= matches.Length)
        {
            if (secondImage.activeSelf)
            {
                secondImage.SetActive(false);
            }
        }
        else
        {
            
            if (!secondImage.activeSelf)
            {
                secondImage.SetActive(true);
            }
            StartCoroutine(LoadImage(secondImageImage, parser.GetImageName(matches[currentMatch + 1]), 3));
            dynamicImageSecond.rack = matches[currentMatch + 1];
        }
        
        if (currentMatch + 2 >= matches.Length)
        {
            if (thirdImage.activeSelf){
                thirdImage.SetActive(false);
            }
        }
        else if (!thirdImage.activeSelf){
            thirdImage.SetActive(true);
        }
        if (!mainImage.activeSelf)
        {
            mainImage.SetActive(true);
        }
        Resources.UnloadUnusedAssets();
    }

    
}
