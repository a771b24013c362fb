/*
 * Runs the app's screen flow by keeping one window GameObject active and recording which one is
 * shown in currentWindow, with prevWindow as a one-step return target. SwitchWindow is the hub:
 * button handlers call it, it toggles the old and new window objects, asks Unity to free unused
 * assets, and starts walks that turn layout groups off and on in the new window. A questionnaire
 * fills the q2 to q7 pairs and hands them to Settings.CalculateProfile. Swipe handlers move the
 * card, advance the Tinder component and update the like and dislike counts in Settings.myProfile.
 * Footer handlers open and close overlay panels, and one coroutine keeps an audio slider in step
 * with playback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class UIEventHandler : MonoBehaviour
{

    // ----------------------------------------------------------
    // Enumerations
    // ----------------------------------------------------------

    public enum Window
    {
        /// <summary>
        /// Each value names a screen; GetWindowObject maps every value to one serialized
        /// GameObject, and SwitchWindow uses that map to toggle screens.
        /// </summary>
        onlineStart,

        offlineStart,
        Fragen_1,
        Fragen_2,
        Fragen_3,
        Fragen_4,
        Fragen_5,
        Fragen_6,
        Fragen_7,

        ObjectTinder,
        Suche,
        Profil,

        ObjektDetail,
        ZuDenObjekten,
        Mail,
        Camera,
        nonTinder


    }
    /// <summary>
    /// Return target for Back and for some toggles. It is written only when SwitchWindow is called
    /// with saveThisAsReturn true, so opening the detail or pseudo-swipe view through a false call
    /// leaves it pointing at the earlier screen.
    /// </summary>
    public Window prevWindow;
    /// <summary>
    /// Must name the window whose object is active, because SwitchWindow flips that object's state
    /// rather than setting it false; if the two drift apart, a switch turns the old screen on
    /// instead of off.
    /// </summary>
    public Window currentWindow;


    // ----------------------------------------------------------
    // Attributes
    // ----------------------------------------------------------

    [SerializeField] private GameObject OnlineStartWindow;
    /// <summary>
    /// Hidden in Start and shown by BackToStart only when a profile is complete.
    /// </summary>
    [SerializeField] private GameObject ResetInfo;
    [SerializeField] private GameObject OfflineStartWindow;

    [SerializeField] private GameObject Frage_1;
    [SerializeField] private GameObject Frage_2;
    [SerializeField] private GameObject Frage_3;
    [SerializeField] private GameObject Frage_4;
    [SerializeField] private GameObject Frage_5;
    [SerializeField] private GameObject Frage_6;
    [SerializeField] private GameObject Frage_7;

    [SerializeField] private GameObject tTinder;
    [SerializeField] private GameObject tinderHelp;
    [SerializeField] private GameObject Suche;
    [SerializeField] private GameObject ObjektDetail;
    [SerializeField] private GameObject nonTinder;
    [SerializeField] private GameObject profil;
    [SerializeField] private GameObject profilHelp;
    [SerializeField] private GameObject zuDenObjekten;

    [SerializeField] private GameObject Mail;
    [SerializeField] private GameObject EinleitungsText;
    [SerializeField] private GameObject MehrOptionen;
    [SerializeField] private GameObject Impressum;
    [SerializeField] private GameObject devCam;

    [SerializeField] private GameObject profileError;
    [SerializeField] private GameObject achievement;
    [SerializeField] private Button audioButton;

    [SerializeField] private GameObject EinleitungsTextOffline;
    [SerializeField] private GameObject MehrOptionenOffline;
    [SerializeField] private GameObject ImpressumOffline;

    /// <summary>
    /// PlayButton swaps these four sprites onto an audio button: the play pair while paused and the
    /// pause pair while playing.
    /// </summary>
    [SerializeField] private Sprite normalPlayButton;
    [SerializeField] private Sprite highlightPlayButton;
    [SerializeField] private Sprite normalPauseButton;
    [SerializeField] private Sprite highlightPauseButton;


    /// <summary>
    /// Cached once in Start, so handlers that use them assume Start has already run.
    /// </summary>
    private Tinder tin;
    private nonTinder nTin;
    private DataStream dataStream;

    // ----------------------------------------------------------
    // Fragen Macro
    // ----------------------------------------------------------
    private int[] q2 = new int[2];
    /// <summary>
    /// Together with q2 above, one answer pair per question from the second to the seventh. q2, q4
    /// and q6 receive fixed pairs from button handlers, and q3, q5 and q7 receive two slider
    /// values; all start as zeros.
    /// </summary>
    private int[] q3 = new int[2];
    private int[] q4 = new int[2];
    private int[] q5 = new int[2];
    private int[] q6 = new int[2];
    private int[] q7 = new int[2];


    // ----------------------------------------------------------
    // Methods
    // ----------------------------------------------------------

    private void Start()
    {
        // Caps the frame rate at 24, so coroutines that wait for end of frame, such as the card
        // swipe and the scroll to top, step at most 24 times a second.
        Application.targetFrameRate = 24;
        tin = tTinder.GetComponent<Tinder>();
        nTin = nonTinder.GetComponent<nonTinder>();
        dataStream = FindObjectOfType<DataStream>();
        ResetInfo.SetActive(false);
        // Only the enum is set here. The scene decides which window objects start active, and it
        // must match this choice for the first SwitchWindow toggle to work.
        if (Settings.online)
            currentWindow = Window.onlineStart;
        else
            currentWindow = Window.offlineStart;
    }

    #region Footer Online
    // Online Methods
    public void LiebeInfoButtonFooter()
    {
        // Closes the other two online panels without animation, then toggles the intro text,
        // resetting its scroll content to the top in both branches. Hiding MehrOptionen directly
        // leaves its offset where the slide put it, so after a full open (offset 0) the next slide
        // up ends at once.
        if (MehrOptionen.activeSelf)
        { MehrOptionen.SetActive(false); }
        if (Impressum.activeSelf)
        { Impressum.SetActive(false); }


        if (EinleitungsText.activeSelf)
        {
            EinleitungsText.transform.Find("Scroll View").Find("Viewport").Find("Content").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            EinleitungsText.SetActive(false);
        }
        else
        {
            EinleitungsText.transform.Find("Scroll View").Find("Viewport").Find("Content").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            EinleitungsText.SetActive(true);
        }

    }

    private Coroutine mehrScroll;

    public void MehrButtonFooter()
    {
        // Ends a slide still running; the audio slider update and the other coroutines go on.
        if (mehrScroll != null) { StopCoroutine(mehrScroll); }
        // The direction comes from the panel's active state, which MehrScroll changes only at the
        // start of a slide up or the end of a slide down. A press during a slide down therefore
        // restarts a slide down from the current offset, while a press during a slide up turns it
        // round.
        mehrScroll = StartCoroutine(MehrScroll(!MehrOptionen.activeSelf));
    }

    /// <summary>
    /// Slides the panel by moving its top offset 160 units per fixed update between -1600 (hidden)
    /// and 0 (shown). From fully hidden that is ten steps (-1600, -1440 and so on up to 0), and the
    /// end value is set exactly afterwards. The panel is activated before sliding up and
    /// deactivated only after sliding down, so it stays visible during both slides.
    /// </summary>
    private IEnumerator MehrScroll(bool up)
    {
        RectTransform rec = MehrOptionen.GetComponent<RectTransform>();
        if (EinleitungsText.activeSelf)
        { EinleitungsText.SetActive(false); }
        if (Impressum.activeSelf)
        { Impressum.SetActive(false); }
        
        if (up)
        {
            MehrOptionen.SetActive(up);
            while (rec.offsetMax.y < 0)
            {
                rec.offsetMax += Vector2.up * 160;
                yield return new WaitForFixedUpdate();
            }
            rec.offsetMax = Vector2.zero;
        }
        else
        {
            while (rec.offsetMax.y > -1600)
            {
                rec.offsetMax += Vector2.down * 160;
                yield return new WaitForFixedUpdate();
            }
            rec.offsetMax = new Vector2(0, -1600);
            MehrOptionen.SetActive(up);
        }


    }

    #endregion

    #region Footer Offline
    // Offline Methods
    public void LiebeInfoButtonFooterOffline()
    {
		// Offline intro toggle: it closes the other panels and resets the scroll the same way, and
		// has no slide animation for the more-options panel.
		if (ImpressumOffline.activeSelf)
            { ImpressumOffline.SetActive(false); }
		if (MehrOptionenOffline.activeSelf)
            { MehrOptionenOffline.SetActive(false); }

        if (EinleitungsTextOffline.activeSelf)
        {
            EinleitungsTextOffline.transform.Find("Scroll View").Find("Viewport").Find("Content").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            EinleitungsTextOffline.SetActive(false);
        }
        else
        {
            EinleitungsTextOffline.transform.Find("Scroll View").Find("Viewport").Find("Content").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            EinleitungsTextOffline.SetActive(true);
        }
    }

    public void MehrButtonFooterOffline()
    {
		// The offline more-options panel toggles at once instead of sliding; the other two offline
		// panels are closed first.
		if (ImpressumOffline.activeSelf)
            { ImpressumOffline.SetActive(false); }
		if (EinleitungsTextOffline.activeSelf)
             {EinleitungsTextOffline.SetActive(false); }

        if (MehrOptionenOffline.activeSelf)
        { MehrOptionenOffline.SetActive(false); }
        else
        { MehrOptionenOffline.SetActive(true); }

    }
    #endregion




    #region Methods


    public void ResetButtonFooter(GameObject ResetText)
    {
        // Closes the intro text and slides the more-options panel down if it is open, then toggles
        // the reset confirmation that the UI passes in.
        if (EinleitungsText.activeSelf)
        { EinleitungsText.SetActive(false); }
        if (MehrOptionen.activeSelf)
        { MehrButtonFooter(); }

        if (ResetText.activeSelf)
        { ResetText.SetActive(false); }
        else
        { ResetText.SetActive(true); }
    }

    public void ResetProfile(GameObject ResetText)
    {
        // Clears Settings and the swipe view state and returns to the start screen, then calls
        // ResetButtonFooter, which hides the confirmation text if it is showing.
        Settings.Reset();
        tTinder.GetComponent<Tinder>().Reset();
        BackToStart();
        ResetButtonFooter(ResetText);
    }


    public void StartOnlineButton()
    {
        // A completed profile skips the questionnaire and goes straight to the swipe view.
        if (Settings.profileReady)
        {
            ZumTindern();
        }
        else
        {
            WeiterFrage1();
        }
    }

    public void SucheButtonHeader()
    {

        // Search opens only when online. A second press returns to the online start screen and
        // stores the search screen as the return target.
        if (!Settings.online)
        { return; }

        if (currentWindow != Window.Suche)
        { SwitchWindow(Window.Suche, false); }
        else
        { SwitchWindow(Window.onlineStart, true); }


    }



    public void HomeButtonHeader()
    {

        BackToStart();
    }



    public void ObjekteFooter()
    {
        // Stores the current screen as the return target before showing the swipe view.
        SwitchWindow(Window.ObjectTinder, true);
    }

    public void ZeigeImpressum()
    {

        if (MehrOptionen.activeSelf)
        { MehrOptionen.SetActive(false); }

        // The imprint background's layout group is turned off first and, when opening, turned back
        // on, so its layout is rebuilt as the panel appears. The scroll content goes back to the
        // top either way, and the other two online panels are closed.
        Transform c = Impressum.transform.Find("Scroll View").Find("Viewport").Find("Content");
        c.Find("Hintergrund").GetComponent<VerticalLayoutGroup>().enabled = false;
        if (Impressum.activeSelf)
        {
            c.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            Impressum.SetActive(false);
        }
        else
        {
            c.Find("Hintergrund").GetComponent<VerticalLayoutGroup>().enabled = true;
            c.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            Impressum.SetActive(true);
        }

        if (EinleitungsText.activeSelf)
        { EinleitungsText.SetActive(false); }

    }

    public void ZeigeImpressumOffline()
    {

        if (MehrOptionenOffline.activeSelf)
        { MehrOptionenOffline.SetActive(false); }

        // Offline copy of ZeigeImpressum, working on the offline panels.
        Transform c = ImpressumOffline.transform.Find("Scroll View").Find("Viewport").Find("Content");
        c.Find("Hintergrund").GetComponent<VerticalLayoutGroup>().enabled = false;
        if (ImpressumOffline.activeSelf)
        {
            c.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            ImpressumOffline.SetActive(false);
        }
        else
        {
            c.Find("Hintergrund").GetComponent<VerticalLayoutGroup>().enabled = true;
            c.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            ImpressumOffline.SetActive(true);
        }

        if (EinleitungsTextOffline.activeSelf)
        { EinleitungsTextOffline.SetActive(false); }

    }

    public void ProfilFooter()
    {
        ZeigeProfil();
    }

    public void Back()
    {
        // A detail view opened from the pseudo-swipe view returns by toggling the two objects
        // directly and setting currentWindow, without SwitchWindow. So prevWindow is kept, no
        // layout walk runs, and the reset footer is not updated.
        if (currentWindow == Window.ObjektDetail)
        {
            // ZeigeDetail and ZeigeDetailNonTinder set cameFromTinder before the detail window
            // opens.
            if (ObjektDetail.GetComponent<DetailPerspective>().cameFromTinder)
            {
                SwitchWindow(prevWindow, false);
            }
            else
            {
                ObjektDetail.SetActive(false);
                nonTinder.SetActive(true);
                currentWindow = Window.nonTinder;
            }
        }
        else
        {
            SwitchWindow(prevWindow, false);
        }
    }

    public void TakePicture()
    {
        // Toggles the camera object as an overlay without touching currentWindow, so the screen
        // below stays current; OpenCamera does the same.
        SwitchState(GetWindowObject(Window.Camera));
    }

    public void Like(int number, RectTransform tr)
    {
        // number selects the LED to mark. The index returned by Advance goes to MoveRight, which
        // animates tr and updates the counts once the move ends.
        dataStream.SetLEDLiked(number);
        int t = tin.Advance();
        StartCoroutine(MoveRight(t, tr));

    }

    public void Like()
    {
        // Likes the match currently shown. Here tin.currentMatch must be a valid index into
        // tin.matches, unlike ZeigeProfil, which clamps it.
        Like(tin.matches[tin.currentMatch], tin.mainImage.transform.parent.GetComponent<RectTransform>());
    }

    public void LikeNonTinder()
    {
        // Counts the like at once, with no animation, and lights the LED for the rack the
        // pseudo-swipe view shows. It then returns to search without saving a return target.
        int r = nTin.rack;
        Settings.myProfile.AddLike();
        dataStream.SetLEDLiked(r);
        // The achievement shows only when the count equals 10 or 30 exactly, that is on the 10th
        // and 30th like. ShowAchievement toggles, so a call while the banner is still open hides
        // it.
        if (Settings.myProfile.GetLikes() == 10)
        {
            ShowAchievement(10);
        }
        else if (Settings.myProfile.GetLikes() == 30)
        {
            ShowAchievement(30);
        }
        SwitchWindow(Window.Suche, false);
    }

    public void DislikeNonTinder()
    {
        // Counts the dislike and returns to search; no LED is set.
        Settings.myProfile.AddDislike();
        SwitchWindow(Window.Suche, false);
    }

    public void Dislike()
    {
        Dislike(tin.matches[tin.currentMatch], tin.mainImage.transform.parent.GetComponent<RectTransform>());
    }

    public void Dislike(int number, RectTransform tr)
    {
        // A dislike sets no LED; only the card animation and the count follow.
        int t = tin.Advance();
        StartCoroutine(MoveLeft(t, tr));
    }

    private IEnumerator MoveLeft(int number, RectTransform t)
    {
        // The card moves 150 units left per frame while the 0.5 budget, cut by 0.1 each frame,
        // stays above zero, about five frames. Then the next match is set, the dislike counted,
        // and the card put back at the centre with no rotation for the new match.
        float delay = 0.5f;
        while (delay > 0)
        {
            delay -= 0.1f;
            t.localPosition += Vector3.left * 150;
            yield return new WaitForEndOfFrame();
        }

        SetNextImage(number);
        Settings.myProfile.AddDislike();
        // Dislike milestones at 10 and 30 are only logged, not shown as an achievement.
        if (Settings.myProfile.GetDislikes() == 10)
        {
            Debug.Log("10 Dislikes");
        }
        else if (Settings.myProfile.GetDislikes() == 30)
        {
            Debug.Log("30 Dislikes");
        }
        t.anchoredPosition = Vector2.zero;
        t.rotation = Quaternion.identity;

    }

    private IEnumerator MoveRight(int number, RectTransform t)
    {
        // Mirror of MoveLeft to the right. After the move, the like is counted and the milestones
        // at 10 and 30 go through ShowAchievement.
        float delay = 0.5f;
        while (delay > 0)
        {
            delay -= 0.1f;
            t.localPosition += Vector3.right * 150;
            yield return new WaitForEndOfFrame();
        }

        SetNextImage(number);
        SetNextImage(number);
        Settings.myProfile.AddLike();
        if (Settings.myProfile.GetLikes() == 10)
        {
            ShowAchievement(10);
        }
        else if (Settings.myProfile.GetLikes() == 30)
        {
            ShowAchievement(30);
        }
        t.anchoredPosition = Vector2.zero;
        t.rotation = Quaternion.identity;
    }

    private void SetNextImage(int number)
    {
        // Delegates to tin.SetMatch; the argument is not passed on.
        tin.SetMatch();
    }

    public void MailWindow()
    {
        string mail = "exhibits@museum.example";
        string subject = "Exponateinreichung";
        // Hands a mailto link with a fixed recipient and subject to Application.OpenURL; nothing
        // is sent from here.
        Application.OpenURL("mailto:" + mail + "?subject=" + subject);
    }

    public void SendeMail(Transform content)
    {
        // MailHandler is looked up on every call, so one must exist in the scene. After the form
        // content is handed over, Back leaves the mail screen for prevWindow.
        MailHandler handler = FindObjectOfType<MailHandler>();
        handler.SendEmail(content);
        Back();
    }

    public void BackToStart()
    {
        // Refreshes the online flag first so the right start screen is chosen. Online, the screen
        // being left is stored as the return target and ResetInfo follows profileReady. Offline,
        // SwitchWindow returns early if the offline start screen is already shown.
        Settings.CheckOnline();

        if (Settings.online)
        {
            SwitchWindow(Window.onlineStart, true);
            if (Settings.profileReady)
            {
                ResetInfo.SetActive(true);
            }
            else
            {
                ResetInfo.SetActive(false);
            }
        }
        else
        {
            SwitchWindow(Window.offlineStart, true);
        }


    }

    public void SwitchWindow(Window newWindow, bool saveThisAsReturn)
    {

        if (currentWindow == Window.onlineStart)
        {
            // Before the online start screen is left, its reset button is shown or hidden by
            // profileReady, so it matches the profile state the next time that screen opens.
            GameObject reset = OnlineStartWindow.transform.Find("Footer").Find("Buttons").Find("Reset").gameObject;
            if (Settings.profileReady)
            {
                reset.SetActive(true);
            }
            else
            {
                reset.SetActive(false);
            }
        }

        // Offline start to offline start returns before prevWindow or any object changes.
        if (currentWindow == Window.offlineStart && newWindow == Window.offlineStart)
        { return; }

        if (saveThisAsReturn) { prevWindow = currentWindow; }
        // Both calls flip state: the current window goes off and the new one comes on. When
        // newWindow equals currentWindow, as in BackToStart from the online start screen, the two
        // flips cancel and the screen stays active while the layout walks still run.
        SwitchState(GetWindowObject(currentWindow));
        SwitchState(GetWindowObject(newWindow));
        currentWindow = newWindow;

        // Asks Unity to unload assets that are no longer referenced; the returned asynchronous
        // operation is not waited for.
        Resources.UnloadUnusedAssets();

        // Starts two walks over the new window's hierarchy, first the one that disables layout
        // groups and then the one that enables them. Both advance one child per fixed update, so
        // they reach each group on the same step.
        StartCoroutine(CheckForLayout(GetWindowObject(currentWindow).transform, false));
        StartCoroutine(CheckForLayout(GetWindowObject(currentWindow).transform, true));
    }

    private IEnumerator CheckForLayout(Transform t, bool enable)
    {

        // Waits one fixed update before each child, so 40 direct children take 40 fixed updates at
        // this level. Children that have children get their own walk, which runs alongside this
        // one. Only vertical and horizontal layout groups are touched.
        for (int i = 0; i < t.childCount; i++)
        {
            yield return new WaitForFixedUpdate();
            if (t.GetChild(i).childCount > 0)
            {
                StartCoroutine(CheckForLayout(t.GetChild(i), enable));
            }
            if (t.GetChild(i).GetComponent<VerticalLayoutGroup>() != null)
            {
                t.GetChild(i).GetComponent<VerticalLayoutGroup>().enabled = enable;
            }
            if (t.GetChild(i).GetComponent<HorizontalLayoutGroup>() != null)
            {
                t.GetChild(i).GetComponent<HorizontalLayoutGroup>().enabled = enable;
            }

        }

    }

    public void WeiterFrage1()
    {
        // Starting the questionnaire clears Settings and the swipe state, and hides the first
        // question's next button until SexMale, SexFemale or SexDiv is chosen. profileReady stays
        // false through all questions until ZuDenObjekten or ZumTindern sets it.
        Frage_1.transform.Find("weiter").gameObject.SetActive(false);
        Settings.Reset();
        tTinder.GetComponent<Tinder>().Reset();

        SwitchWindow(Window.Fragen_1, true);
        Settings.profileReady = false;
    }

    public void WeiterFrage2()
    {
        // The next button stays hidden until a Bewahren handler fills q2. Questions 3, 5 and 7 use
        // sliders and keep their button visible.
        Frage_2.transform.Find("weiter").gameObject.SetActive(false);
        SwitchWindow(Window.Fragen_2, true);
        Settings.profileReady = false;
    }

    public void WeiterFrage3()
    {
        SwitchWindow(Window.Fragen_3, true);
        Settings.profileReady = false;
    }

    public void WeiterFrage4()
    {
        // Hidden until an Internet handler fills q4.
        Frage_4.transform.Find("weiter").gameObject.SetActive(false);
        SwitchWindow(Window.Fragen_4, true);
        Settings.profileReady = false;
    }

    public void WeiterFrage5()
    {
        SwitchWindow(Window.Fragen_5, true);
        Settings.profileReady = false;
    }

    public void WeiterFrage6()
    {
        // Hidden until a Dusche handler fills q6.
        Frage_6.transform.Find("weiter").gameObject.SetActive(false);
        SwitchWindow(Window.Fragen_6, true);
        Settings.profileReady = false;
    }

    public void WeiterFrage7()
    {
        SwitchWindow(Window.Fragen_7, true);
        Settings.profileReady = false;
    }

    public void ZuDenObjekten()
    {
        // Marks the profile complete before switching, so ZeigeProfil and StartOnlineButton treat
        // it as ready from then on.
        Settings.profileReady = true;
        SwitchWindow(Window.ZuDenObjekten, true);
    }

    public void ZumTindern()
    {
        Settings.profileReady = true;
        SwitchWindow(Window.ObjectTinder, true);
    }

    public void ZeigeProfil()
    {
        // Without a completed profile, only the error notice is toggled, so a second press hides
        // it.
        if (!Settings.profileReady)
        {
            if (profileError.activeSelf)
            {
                profileError.SetActive(false);
            }
            else
            {
                profileError.SetActive(true);
            }
            return;
        }

        // Pressing the profile button on the profile screen returns to prevWindow without
        // overwriting it.
        if (currentWindow == Window.Profil)
        {
            SwitchWindow(prevWindow, false);
        }
        else
        {
            // The profile view is given the match currently shown in the swipe view; past the end, the
            // last one, which the end screen leaves in place.
            profil.transform.Find("Background").GetComponent<HexagonCreator>().currentRack = tin.matches[Mathf.Min(tin.currentMatch, tin.matches.Length - 1)];

            SwitchWindow(Window.Profil, true);
        }

    }

    public void ShowAchievement(int count)
    {
        // The count is written into the heart label before the toggle, so the text changes even
        // when the call hides the banner.
        achievement.transform.Find("herz").Find("anzahl").GetComponent<UnityEngine.UI.Text>().text = count.ToString();
        if (achievement.activeSelf)
        {
            achievement.SetActive(false);
        }
        else
        {
            achievement.SetActive(true);
        }
    }

    public void OpenCamera()
    {
        SwitchState(GetWindowObject(Window.Camera));
    }

    public void SexMale()
    {
        // The sex is stored in myProfile directly and unlocks question 1's next button;
        // WeiterJemandenHaben reads it again for the profile calculation.
        Settings.myProfile.SetSex(Settings.profile.Sex.male);
        Frage_1.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void SexFemale()
    {
        Settings.myProfile.SetSex(Settings.profile.Sex.female);
        Frage_1.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void SexDiv()
    {
        Settings.myProfile.SetSex(Settings.profile.Sex.div);
        Frage_1.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void NieBewahren()
    {
        // Each of the three answers writes a fixed pair that goes unchanged into
        // Settings.CalculateProfile, and the next button appears only after one is chosen.
        q2[0] = 3;
        q2[1] = 6;
        Frage_2.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void ImmerBewahren()
    {
        q2[0] = 1;
        q2[1] = 5;
        Frage_2.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void ManchmalBewahren()
    {
        q2[0] = 2;
        q2[1] = 4;
        Frage_2.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void WeiterGeliebt(Transform frage)
    {
        Transform d = frage.Find("Antworten");
        // Slider values are cast to int, which truncates, so a slider at 3.7 gives 3. The pair is
        // only stored; no button is unlocked.
        int kostbarkeit = (int)d.Find("Kostbar").Find("Slider").GetComponent<Slider>().value;
        int lebendigkeit = (int)d.Find("Leben").Find("Slider").GetComponent<Slider>().value;
        q3[0] = kostbarkeit;
        q3[1] = lebendigkeit;
    }

    public void InternetUnmoeglich()
    {

        // Same pattern as question 2: a fixed pair per answer, then the next button is unlocked.
        q4[0] = 1;
        q4[1] = 4;
        Frage_4.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void InternetMittlerweile()
    {
        q4[0] = 3;
        q4[1] = 6;
        Frage_4.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void InternetUnromantisch()
    {
        q4[0] = 2;
        q4[1] = 5;
        Frage_4.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void WeiterLiebesBeweis(Transform frage)
    {
        Transform d = frage.Find("Antworten");
        // The child names must match the hierarchy, including the umlaut in "persönlich";
        // otherwise Find returns null and the chained call throws.
        int persoenlichkeit = (int)d.Find("persönlich").Find("Slider").GetComponent<Slider>().value;
        int lebendigkeit = (int)d.Find("Leben").Find("Slider").GetComponent<Slider>().value;
        q5[0] = persoenlichkeit;
        q5[1] = lebendigkeit;
    }

    public void DuscheGerne()
    {
        // Same pattern as questions 2 and 4, filling q6.
        q6[0] = 3;
        q6[1] = 6;

        Frage_6.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void DuschePeinlich()
    {
        q6[0] = 2;
        q6[1] = 4;
        Frage_6.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void DuscheManchmal()
    {
        q6[0] = 5;
        q6[1] = 1;
        Frage_6.transform.Find("weiter").gameObject.SetActive(true);
    }

    public void WeiterJemandenHaben(Transform frage)
    {
        Transform d = frage.Find("Antworten");
        int teilen = (int)d.Find("teilt").Find("Slider").GetComponent<Slider>().value;
        int aendern = (int)d.Find("verändert").Find("Slider").GetComponent<Slider>().value;
        q7[0] = teilen;
        q7[1] = aendern;

        // The last question triggers the profile calculation from all six pairs and the stored
        // sex. Each array holds the last values written to it, or zeros if none were.
        Settings.CalculateProfile(q2, q3, q4, q5, q6, q7, Settings.myProfile.GetSex());

    }

    public void TinderTitel(string t)
    {
        // Replaces the text in the swipe view's speech bubble; NonTinderTitel below does the same
        // in the pseudo-swipe view.
        Text Titel = tTinder.transform.Find("Bilder").Find("Sprechblase").Find("Text").GetComponent<Text>();
        Titel.text = t;
    }

    public void NonTinderTitel(string t)
    {
        Text Titel = nonTinder.transform.Find("Bilder").Find("Sprechblase").Find("Text").GetComponent<Text>();
        Titel.text = t;
    }

    public void ZeigeDetail()
    {
        // Sets the detail view to the shown match, marks it to return through prevWindow, and
        // gives it the current card sprite as the first image. The screen shown now becomes the
        // return target, and tin.currentMatch must be a valid index.
        ObjektDetail.GetComponent<_Rack>().SetRack(tin.matches[tin.currentMatch]);
        ObjektDetail.GetComponent<DetailPerspective>().cameFromTinder = true;
        ObjektDetail.GetComponent<DetailPerspective>().firstImage = tTinder.GetComponent<Tinder>().mainImageImage.sprite;
        SwitchWindow(Window.ObjektDetail, true);
    }

    public void ZeigeDetailNonTinder()
    {
        // Opens without saving a return target. Back then sees cameFromTinder false and goes
        // straight to the pseudo-swipe view.
        int r = nTin.rack;
        ObjektDetail.GetComponent<_Rack>().SetRack(r);
        ObjektDetail.GetComponent<DetailPerspective>().cameFromTinder = false;
        ObjektDetail.GetComponent<DetailPerspective>().firstImage = nonTinder.GetComponent<nonTinder>().mainImageImage.sprite;
        SwitchWindow(Window.ObjektDetail, false);
    }

    public void ZeigePseudoTinder(int r)
    {
        // The local refers to the same component the nTin field caches in Start, so the rack
        // written here is the one LikeNonTinder and ZeigeDetailNonTinder read.
        nonTinder nTin = nonTinder.GetComponent<nonTinder>();
        nTin.rack = r;
        SwitchWindow(Window.nonTinder, false);
    }

    public void BackToTop(RectTransform t)
    {
        // StopAllCoroutines ends every running coroutine on this component before the scroll
        // starts. That includes a card swipe, a more-options slide, the layout walks and the audio
        // slider update.
        StopAllCoroutines();
        StartCoroutine(ScrollToTop(t));
    }

    private IEnumerator ScrollToTop(RectTransform t)
    {
        InputHandler inputHandler = FindObjectOfType<InputHandler>();

        int clickCount = 0;
        // upScroll points down, so the content y drops by 100 each frame until it is at or below
        // zero. For example, 250 becomes 150, 50 and then -50, and the end value is set to exactly
        // zero.
        Vector2 upScroll = Vector2.up * -100;
        while (t.anchoredPosition.y > 0)
        {
            // Eleven clicked frames in a row stop the scroll where it is; any frame without input
            // resets the count.
            if (inputHandler.somethingIsClicked)
            {
                clickCount++;

                if (clickCount > 10)
                {
                    yield break;
                }
            }
            else
            {
                clickCount = 0;
            }


            t.anchoredPosition += upScroll;
            yield return new WaitForEndOfFrame();

        }
        t.anchoredPosition = Vector2.zero;
    }

    public void PlayButton(AudioSource source)
    {
        // The Button and Image sit on the AudioSource's own object, and the progress slider is its
        // sibling named "Tonspur".
        Button but = source.GetComponent<Button>();
        if (source.isPlaying)
        {
            source.GetComponent<Image>().sprite = normalPlayButton;
            SpriteState newSpriteState;
            newSpriteState = new SpriteState();
            newSpriteState.highlightedSprite = highlightPlayButton;
            newSpriteState.pressedSprite = highlightPlayButton;
            but.spriteState = newSpriteState;
            source.Pause();
            // Pausing stops every coroutine on this component, which ends the slider update
            // started on play along with any other one running.
            StopAllCoroutines();
        }
        else
        {

            source.GetComponent<Image>().sprite = normalPauseButton;
            SpriteState newSpriteState;
            newSpriteState = new SpriteState();
            newSpriteState.highlightedSprite = highlightPauseButton;
            newSpriteState.pressedSprite = highlightPauseButton;
            but.spriteState = newSpriteState;
            source.Play();
            // Each play starts a new slider update, which runs until StopAllCoroutines or until
            // this object is deactivated or destroyed.
            StartCoroutine(UpdateAudioPosition(source.transform.parent.Find("Tonspur").GetComponent<Slider>(), source));
        }
    }

    public void ShowTinderHelp()
    {
        // Each press flips the help overlay; ShowProfileHelp below works the same way.
        if (tinderHelp.activeSelf)
        { tinderHelp.SetActive(false); }
        else
        { tinderHelp.SetActive(true); }
    }

    public void ShowProfileHelp()
    {
        if (profilHelp.activeSelf)
        { profilHelp.SetActive(false); }
        else
        { profilHelp.SetActive(true); }

    }



    private IEnumerator UpdateAudioPosition(Slider ad, AudioSource source)
    {
        while (true)
        {

            // While no clip is assigned, the slider is left as it is. Otherwise its range is reset
            // to the clip length every frame, so a clip swapped during playback gets the right
            // range, and the value follows source.time in seconds.
            if (source.clip == null)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }
            ad.maxValue = source.clip.length;
            ad.value = source.time;
            yield return new WaitForEndOfFrame();
        }


    }

    #endregion

    #region Utilities

    private GameObject GetWindowObject(Window w)
    {
        // Every enum value has a case. The default is reached only for a cast value outside the
        // enum and gives null.
        switch (w)
        {
            case Window.Fragen_1:
                return Frage_1;
            case Window.Fragen_2:
                return Frage_2;
            case Window.Fragen_3:
                return Frage_3;
            case Window.Fragen_4:
                return Frage_4;
            case Window.Fragen_5:
                return Frage_5;
            case Window.Fragen_6:
                return Frage_6;
            case Window.Fragen_7:
                return Frage_7;
            case Window.onlineStart:
                return OnlineStartWindow;
            case Window.offlineStart:
                return OfflineStartWindow;
            case Window.ObjectTinder:
                return tTinder;
            case Window.ObjektDetail:
                return ObjektDetail;
            case Window.Profil:
                return profil;
            case Window.Suche:
                return Suche;
            case Window.ZuDenObjekten:
                return zuDenObjekten;
            case Window.Mail:
                return Mail;
            case Window.Camera:
                return devCam;
            case Window.nonTinder:
                return nonTinder;
            default: return null;
        }
    }

    private void SwitchState(GameObject gameObject)
    {
        // Flips activeSelf rather than setting a target state, so the caller must know the current
        // state. SwitchWindow relies on currentWindow's object being the active one.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public void SetTracking(bool track)
    {
        // Forwards the tracking choice to Settings.
        Settings.SetTrack(track);
    }

    #endregion

}
