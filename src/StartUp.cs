/*
 * Builds the start screen. When online, it shows the online panel, loads the rack texts from the
 * server or from local storage, and hands each one to TextParser. It then starts the image
 * download and creates one search button per rack. When offline, it disables search and shows the
 * offline panel instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartUp : MonoBehaviour {

    [SerializeField] private GameObject searchButtonPrefab;
    [SerializeField] private Transform searchWindow;
    [SerializeField] private GameObject onlineStart;
    [SerializeField] private GameObject offlineStart;
    [SerializeField] private float splashScreenTime;
    [SerializeField] private Button SearchButton;

	// Use this for initialization
	void Start () {
        bool o = Settings.CheckOnline();

        if (o)
        {
            SearchButton.interactable = true;
            onlineStart.SetActive(true);
            onlineStart.transform.Find("Reset").gameObject.SetActive(false);
            offlineStart.SetActive(false);
            StartCoroutine(StartDownload());
        }
        else
        {
            StartOffline();
        }
	}

    private void StartOffline()
    {
        SearchButton.interactable = false;
        onlineStart.SetActive(false);
        offlineStart.SetActive(true);
        GameObject.Find("Ladebildschirm").SetActive(false);
    }

    private IEnumerator StartDownload()
    {
        DataStream data = FindObjectOfType<DataStream>();
        TextParser parser = FindObjectOfType<TextParser>();

        string[] d = data.LoadTextFromServer();
        // Waits, polling every 0.25 s, until the static next flag turns true. The server text has
        // already been requested by this point.
        while(!next)
        {
            yield return new WaitForSeconds(0.25f);
        }

        if (d == null)
        {
            Debug.LogWarning("Could not connect to server");
            d = data.LoadTextFromLocal();
        }

        // Element 0 of the loaded array is skipped, so the array needs at least FachAnzahl + 1
        // entries, one per rack number.
        for (int i = 1; i <= Settings.FachAnzahl; i++)
        {
            parser.ParseText(d[i]);
        }
        data.StartImageDownload();
        StartCoroutine(CreateSearchButtons());

    }

    private IEnumerator CreateSearchButtons()
    {
        TextParser parser = FindObjectOfType<TextParser>();
        UIEventHandler uIEvent = FindObjectOfType<UIEventHandler>();
        for (int i = 1; i <= Settings.FachAnzahl; i++)
        {
            // Creates one button per fixed-update step, spreading the work over several frames.
            yield return new WaitForFixedUpdate();
            Transform searchTransform = searchWindow.Find("Scroll View").Find("Viewport").Find("Content");
            GameObject search = Instantiate(searchButtonPrefab, searchTransform);
            RectTransform rect = search.GetComponent<RectTransform>();
            rect.anchoredPosition = Vector2.zero;
            // Pads the number to two digits: 7 becomes "07", while 12 stays "12".
            if (i<10)
                search.transform.Find("FachNummer").GetComponent<Text>().text = "0" + i.ToString();
            else
                search.transform.Find("FachNummer").GetComponent<Text>().text = i.ToString(); ;
            search.transform.Find("Titel").GetComponent<Text>().text = parser.GetTitle(i);
            // Copied into a local because the for loop shares one i across iterations. Without the
            // copy, every button would open rack FachAnzahl + 1.
            int rack = i;
            search.GetComponent<Button>().onClick.AddListener(() => uIEvent.ZeigePseudoTinder(rack));
        }
        
    }


    void OnApplicationQuit()
    {
        DataStream data = FindObjectOfType<DataStream>();
        data.EraseData();
    }

    public static bool next = false;
}
