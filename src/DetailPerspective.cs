/*
 * Fills a rack's detail view each time this object is enabled. It reads the _Rack on the same
 * object, TextParser for texts and names, and DataStream for files and LED requests. OnEnable
 * clears earlier content, hides the view at zero scale behind the loading screen and starts
 * StartUp, which launches the audio load and then WaitForInit. WaitForInit adds the first
 * sentence, paragraphs and donor block, starts the LED loop, reveals the view and loads the extra
 * images. NextImage and PreviousImage then move through the shared sprites list with currentImage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DetailPerspective : MonoBehaviour
{
    [SerializeField]
    private GameObject inhalt;

    [SerializeField]
    private Sprite emptyRack;

    [SerializeField]
    private GameObject AbsatzPrefab;
    [SerializeField]
    private GameObject trenner;
    
    [SerializeField]
    private Font RegularFont;
    [SerializeField]
    private Font HeaderOneFont;
    [SerializeField]
    private Font HeaderTwoFont;
    [SerializeField]
    private Font CiteFont;
    [SerializeField]
    private Font DonorFont;
    
    [SerializeField]
    private Color RegularColor;
    [SerializeField]
    private Color HeaderOneColor;
    [SerializeField]
    private Color HeaderTwoColor;
    [SerializeField]
    private Color CiteColor;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private AudioSource audio;

    [SerializeField]
    private Image img;


    [SerializeField]
    private Transform imageIconParent;

    [SerializeField]
    private GameObject imageIconPrefab;

    [SerializeField]
    private GameObject breakLine;

    [SerializeField]
    private Color imageIconHighlightColor;

    [SerializeField]
    private Sprite normalPlayButton;

    [SerializeField]
    private Button forward;

    [SerializeField]
    private Button backward;

    [SerializeField]
    private Text title;

    [SerializeField]
    private Text firstSentence;

    [SerializeField]
    private GameObject loadingsScreen;

    /// <summary>
    /// Not assigned in this class; LoadAdditionalSprites puts it at index 0, ahead of any numbered
    /// extra images.
    /// </summary>
    public Sprite firstImage;
    /// <summary>
    /// Index into sprites of the image shown; StartUp resets it to 0.
    /// </summary>
    int currentImage;

    _Rack myRack;
    List<Sprite> sprites;

    DataStream data;

    TextParser parser;
    public bool cameFromTinder = true;
    /// <summary>
    /// bei onEnable wird die Detailansicht geladen
    /// null variablen werden neu initialisiert
    /// Content wird dynamisch erzeugt
    /// SetLightOnRack wird gestartet um das Fach per LED hervorzuheben
    /// </summary>
    void OnEnable()
    {        
        // ResetDetail also stops coroutines left from an earlier opening, such as the LED loop,
        // before new ones start.
        parser = FindObjectOfType<TextParser>();
        data = FindObjectOfType<DataStream>();
        ResetDetail();

        // Zero scale keeps the half-built view invisible until WaitForInit sets it back to one.
        transform.localScale = Vector3.zero;
        loadingsScreen.SetActive(true);

        StartCoroutine(StartUp());
    }

    /// <summary>
    /// myRack must already hold its data, since nothing here fills it. The audio load, WaitForInit
    /// and ScrollDown each run as separate coroutines a frame apart, so StartUp ends right after
    /// launching them.
    /// </summary>
    IEnumerator StartUp()
    {
        sprites = new List<Sprite>();

        myRack = GetComponent<_Rack>();
        int fach = myRack.fach;

        StartCoroutine(LoadAudio(fach));
        currentImage = 0;
        audio.GetComponent<Image>().sprite = normalPlayButton;
        
        yield return new WaitForFixedUpdate();
        StartCoroutine(WaitForInit(fach));

        yield return new WaitForFixedUpdate();
        StartCoroutine(ScrollDown(firstSentence.transform.parent.GetComponent<RectTransform>()));
    }

    /// <summary>
    /// enables the corresponding image icon
    /// </summary>
    /// <param name="highlightNumber">image icon position</param>
    void SetImageIcons(int highlightNumber)
    {
        // Destroy takes effect at the end of the frame, so childCount stays constant while this
        // loop runs.
        for (int i = 0; i < imageIconParent.childCount; i++)
        {
            Destroy(imageIconParent.GetChild(i).gameObject);
        }

        // An index past the last sprite leaves the row empty. Otherwise there is one icon per
        // sprite, and only the one at highlightNumber is highlighted: 3 sprites with index 1 give
        // white, highlight, white.
        if (highlightNumber >= sprites.Count)
        {
            return;
        }

        for (int i = 0; i < sprites.Count; i++)
        {
            GameObject n = Instantiate(imageIconPrefab, imageIconParent);
            if (i == highlightNumber)
            {
                n.GetComponent<Image>().color = imageIconHighlightColor;
            }
            else
            {
                n.GetComponent<Image>().color = Color.white;
            }            
        }
    }

    /// <summary>
    /// Appends a blank paragraph, the separator and the spender paragraph, so it lands after
    /// whatever CreateText added.
    /// </summary>
    void CreateDonor()
    {
        GameObject gO = Instantiate(AbsatzPrefab, content);

        Text t = gO.GetComponent<Text>();
        t.text = "\n";
        gO.name = "leerer Absatz";

        GameObject gO1 = Instantiate(trenner, content);
        gO1.name = "trenner";

        GameObject gO2 = Instantiate(AbsatzPrefab, content);
        gO2.name = "Spender";

        RectTransform p2 = gO2.GetComponent<RectTransform>();
        p2.anchoredPosition = Vector2.zero;

        Text t2 = gO2.GetComponent<Text>();
        t2.text = myRack.spender;
        t2.font = DonorFont;
        t2.color = RegularColor;
    }
    /// <summary>
    /// die angehängten Objekte werden gelöscht und die Detailansicht wird neu initialisiert
    /// </summary>
    void ResetDetail()
    {
        for (int i = 0; i < imageIconParent.childCount; i++)
        {
            Destroy(imageIconParent.GetChild(i).gameObject);
        }

        // Children named "sound" and "bb" survive, and the slider under "sound" goes back to 0.
        // All others are collected first and destroyed afterwards.
        List<Transform> children = new List<Transform>();

        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).gameObject.name != "sound" && content.GetChild(i).gameObject.name != "bb")
            {
                children.Add(content.GetChild(i));

            }
            else if (content.GetChild(i).gameObject.name == "sound")
            {
                content.GetChild(i).Find("Tonspur").GetComponent<Slider>().value = 0;
            }
            
        }

        for (int i = children.Count-1; i >= 0; --i)
        {
            Destroy(children[i].gameObject);
        }

        // This also ends LoadAudio, the image loading and the endless SetLightOnRack loop.
        StopAllCoroutines();
        content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        sprites = new List<Sprite>();
    }

    /// <summary>
    /// Downloads the rack's .ogg file from the server's audio folder. A body under 500 bytes counts
    /// as no recording and hides the audio source's parent row; otherwise the clip is streamed into
    /// the source.
    /// </summary>
    IEnumerator LoadAudio(int v)
    {
        string url = "http://" + data.address + "/audio/" + parser.GetAudio(v) + ".ogg";
        
        WWW www = new WWW(url);

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        while (www.progress < 0.95f)
        {
            yield return new WaitForEndOfFrame();
        }

        if (www.size < 500)
        {
            //switch off audio slider
            audio.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            //show audio slider
            audio.transform.parent.gameObject.SetActive(true);
            audio.clip = www.GetAudioClip(false, true);
        }
    }

    /// <summary>
    /// By the end of the frame the children destroyed in ResetDetail are gone, so the new
    /// paragraphs are the only ones under content.
    /// </summary>
    IEnumerator WaitForInit(int fach)
    {
        yield return new WaitForEndOfFrame();

        // Order matters, since each Instantiate appends to content: the text paragraphs must come
        // before the donor block.
        SetFirst();
        CreateText(myRack.text);
        CreateDonor();
        StartCoroutine(SetLightOnRack(myRack.fach));

        transform.localScale = Vector3.one;
        content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        //wenn fertig geladen ist, wird der Ladebildschirm ausgeblendet
        loadingsScreen.SetActive(false);
        FindObjectOfType<UIEventHandler>().BackToTop(content.GetComponent<RectTransform>());


        title.text = myRack.titel;
        // Marking the title and its parent lets the layout resize to the new title text.
        LayoutRebuilder.MarkLayoutForRebuild(title.GetComponent<RectTransform>());
        LayoutRebuilder.MarkLayoutForRebuild(title.transform.parent.GetComponent<RectTransform>());
        StartCoroutine(LoadAdditionalSprites(fach));
    }
    /// <summary>
    /// loads the additional images of the rack from the local image folder
    /// </summary>
    /// <param name="fach"></param>
    /// <returns></returns>
    IEnumerator LoadAdditionalSprites(int fach)
    {
        // Tries up to five extras named after the rack's image: for "vase.jpg" it tries
        // "vase_1.jpg" to "vase_5.jpg" and stops at the first missing one. With _1 and _2 present,
        // the list holds firstImage plus two. A name that splits into nothing makes [0] throw,
        // which also ends the search.
        sprites.Add(firstImage);

        for (int i = 1; i <= 5; i++)
        {
            yield return new WaitForEndOfFrame();


            try
            {
                string imageName = parser.GetImageName(fach);
                string baseName = imageName.Split(new string[] { ".jpg" }, System.StringSplitOptions.RemoveEmptyEntries)[0];

                string fileName = baseName + "_" + i + ".jpg";

                Sprite s = data.LoadImageFromFile(fileName);

                if (s == null)
                {
                    break;
                }
                else
                {
                    sprites.Add(s);
                    
                }
            }
            catch
            {
                break;
            }

        }

        //set first image and correct icon
        img.sprite = sprites[currentImage];
        // currentImage is still 0 from StartUp, so the first image and the first icon match.
        SetImageIcons(0);

        //hide buttons if there is only one image

        if (sprites.Count < 2)
        {
            // With a single image neither arrow is shown; otherwise only forward is, since
            // browsing starts at index 0.
            forward.gameObject.SetActive(false);
            backward.gameObject.SetActive(false);
        }
        else
        {
            forward.gameObject.SetActive(true);
            backward.gameObject.SetActive(false);
        }

        // The content object stays hidden until here, and OnDisable hides it again.
        inhalt.SetActive(true);
        

    }
    /// <summary>
    /// creates the text
    /// </summary>
    void CreateText(List<string> texts)
    {
        //first empty paragraph
        GameObject gO = Instantiate(AbsatzPrefab, content);

        Text t = gO.GetComponent<Text>();
        t.text = "\n";
        gO.name = "leerer Absatz";

        // Each entry becomes its own paragraph, tested in the order h1, h2, cite, plain. Contains
        // is used, so a tag anywhere in the entry selects the branch.
        for (int i = 0; i < texts.Count; i++)
        {
            string text = texts[i];

            if (text.Contains("<h1>"))
            {
                GameObject pre = Instantiate(AbsatzPrefab, content);

                Text prefirst = pre.GetComponent<Text>();
                prefirst.text = "\n";
                pre.name = "leerer Absatz";

                GameObject gO1 = Instantiate(AbsatzPrefab, content);

                RectTransform p1 = gO1.GetComponent<RectTransform>();
                p1.anchoredPosition = Vector2.zero;

                Text t1 = gO1.GetComponent<Text>();
                // Removing 4 leading and 5 trailing characters expects exactly "<h1>…</h1>", so
                // "<h1>Intro</h1>" becomes "Intro". If fewer than 5 characters remain after the
                // first cut, Remove throws.
                text = text.Remove(0, 4);
                text = text.Remove(text.Length - 5, 5);
                
                t1.font = HeaderOneFont;
                t1.color = HeaderOneColor;

                t1.text = text;
            }
            else if (text.Contains("<h2>"))
            {
                GameObject pre = Instantiate(AbsatzPrefab, content);

                Text prefirst = pre.GetComponent<Text>();
                prefirst.text = "\n";
                pre.name = "leerer Absatz";

                GameObject gO1 = Instantiate(AbsatzPrefab, content);

                RectTransform p1 = gO1.GetComponent<RectTransform>();
                p1.anchoredPosition = Vector2.zero;

                Text t1 = gO1.GetComponent<Text>();
                // Same trimming as for the first heading, with the second heading style.
                text = text.Remove(0, 4);
                text = text.Remove(text.Length - 5, 5);
                
                t1.font = HeaderTwoFont;
                t1.color = HeaderTwoColor;
                t1.text = text;
            }
            else if (text.Contains("<cite>"))
            {
                GameObject gO1 = Instantiate(AbsatzPrefab, content);

                RectTransform p1 = gO1.GetComponent<RectTransform>();
                p1.anchoredPosition = Vector2.zero;

                Text t1 = gO1.GetComponent<Text>();

                // "<cite>Quote</cite>" ends up as "Quote", centred in the cite style. If no piece
                // holds the closing tag, the paragraph shows the whole entry in the prefab's own
                // font and colour.
                string[] x = text.Split(new string[] { "<cite>" }, System.StringSplitOptions.RemoveEmptyEntries);

                for (int j = 0; j < x.Length; j++)
                {
                    if (x[j].Contains("</cite>"))
                    {
                        // Keeps the part after the opening tag and drops the seven characters of
                        // the closing tag from its end.
                        text = x[j].Remove(x[j].Length - 7, 7);
                        
                        t1.font = CiteFont;
                        t1.color = CiteColor;
                        
                        t1.alignment = TextAnchor.MiddleCenter;
                    }
                    else
                    {
                        List<string> p = new List<string>();
                        p.Add(text);
                    }
                }
                t1.text = text;
            }
            else
            {
                GameObject gO1 = Instantiate(AbsatzPrefab, content);

                RectTransform p1 = gO1.GetComponent<RectTransform>();
                p1.anchoredPosition = Vector2.zero;

                Text t1 = gO1.GetComponent<Text>();
                
                // Any other entry is shown as given, in the regular style.
                t1.font = RegularFont;
                t1.color = RegularColor;
                t1.text = text;
            }
        }
    }

    void OnDisable()
    {
        // Stopping coroutines here also ends the LED request loop, so the rack is no longer polled
        // once the view closes.
        StopAllCoroutines();
        content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        sprites = new List<Sprite>();
        inhalt.SetActive(false);
    }

    /// <summary>
    /// If button next is clicked
    /// </summary>
    public void NextImage()
    {

        // The index stays in range only because forward is hidden on the last image. With 3
        // sprites, 0 to 1 keeps forward (3 <= 2 is false), and 1 to 2 hides it (3 <= 3).
        currentImage++;

        backward.gameObject.SetActive(true);

        if (sprites.Count <= (currentImage + 1))
        {
            forward.gameObject.SetActive(false);
        }
        else
        {
            forward.gameObject.SetActive(true);
        }
        img.sprite = sprites[currentImage];

        SetImageIcons(currentImage);
    }

    /// <summary>
    /// if button previous is clicked
    /// </summary>
    public void PreviousImage()
    {
        // Mirrors NextImage: reaching index 0 hides backward, which keeps the index from going
        // below 0.
        currentImage--;


        forward.gameObject.SetActive(true);

        if (currentImage == 0)
        {
            backward.gameObject.SetActive(false);
        }
        else
        {
            backward.gameObject.SetActive(true);
        }

        img.sprite = sprites[currentImage];

        SetImageIcons(currentImage);
    }
    
    /// <summary>
    /// Runs until this component's coroutines are stopped. A confirmed highlight is repeated every
    /// second; an unconfirmed one is retried after a random 0.1 to 0.3 seconds. Each call blocks
    /// the frame until the server answers or fails.
    /// </summary>
    IEnumerator SetLightOnRack(int number)
    {
        DataStream data = FindObjectOfType<DataStream>();

        while (true)
        {
            
            bool connected = data.SetLEDHighlight(number);

            LayoutRebuilder.MarkLayoutForRebuild(img.transform.parent.parent.GetComponent<RectTransform>());

            float wait;

            if (!connected)
            {
                wait = Random.Range(0.1F, 0.3F);
                yield return new WaitForSeconds(wait);
            }
            else
            {
                wait = 1;
                yield return new WaitForSeconds(wait);
            }
        }
    }

    void LoadImage(int n)
    {
        data.LoadImageFromFile(parser.GetImageName(n));
    }

    void SetFirst()
    {
        firstSentence.text = parser.GetFirstSentence(myRack.fach);
    }

    /// <summary>
    /// Resets the position after the frame has finished, once layout for the freshly built content
    /// has run.
    /// </summary>
    IEnumerator ScrollDown(RectTransform t)
    {
        yield return new WaitForEndOfFrame();
        t.anchoredPosition = Vector2.zero;
    }
}
