/*
 * Holds app-wide static state: the online flag, the user's personality profile and tracking
 * consent. Start resets the profile, caches the DataStream that CheckOnline relies on, and starts
 * a polling coroutine that flips the online flag and switches scenes when connectivity changes.
 * CalculateProfile turns answer codes and raw points from six two-element arrays into six trait
 * scores scaled against the highest one and stores them in myProfile. The static Set* methods edit
 * that same stored struct in place.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Settings : MonoBehaviour
{

    /// <summary>
    /// Written by KeepChecking, which also switches scenes whenever this flag changes.
    /// </summary>
    public static bool online;
    public static bool profileReady;
    public static profile myProfile;
    /// <summary>
    /// Upper bound for the rack numbers, counted from 1, that StartUp parses and builds search
    /// buttons for.
    /// </summary>
    public static int FachAnzahl = 57;


    public static bool allowTracking { get; private set; }
    private static string deviceID;
    private static string userOs;
    /// <summary>
    /// Null until Start runs; CheckOnline then fails with a NullReferenceException.
    /// </summary>
    private static DataStream data;

    /// <summary>
    /// Mutable value type: copies returned by GetProfile are independent, so a change only persists
    /// when made through the static field myProfile. Like and dislike counts start at zero and only
    /// grow.
    /// </summary>
    public struct profile
    {
        public enum Sex
        {
            male,
            female,
            div
        };

        private float emotional;
        private float altruistic;
        private float introvert;
        private float rational;
        private float selfCenteredness;
        private float extrovert;

        private int likes;
        private int dislikes;

        private Sex sex;

        public profile(float emo, float alt, float intr, float rat, float sel, float ext, Sex s)
        {
            this.sex = s;
            this.emotional = emo;
            this.altruistic = alt;
            this.introvert = intr;
            this.rational = rat;
            this.selfCenteredness = sel;
            this.extrovert = ext;
            this.likes = 0;
            this.dislikes = 0;
        }

        public void SetEmotional(float emo)
        {
            this.emotional = emo;
        }

        public void SetAltruistic(float alt)
        {
            this.altruistic = alt;
        }

        public void SetIntrovert(float intr)
        {
            this.introvert = intr;
        }

        public void SetRational(float rat)
        {
            this.rational = rat;
        }

        public void SetSelfCenteredness(float sel)
        {
            this.selfCenteredness = sel;
        }

        public void SetExtrovert(float ext)
        {
            this.extrovert = ext;
        }

        public float GetEmotional()
        {
            return emotional;
        }

        public float GetAltruistic()
        {
            return altruistic;
        }

        public float GetIntrovert()
        {
            return introvert;
        }

        public float GetRational()
        {
            return rational;
        }

        public float GetSelfCenteredness()
        {
            return selfCenteredness;
        }

        public float GetExtrovert()
        {
            return extrovert;
        }

        public Sex GetSex()
        {
            return this.sex;
        }

        public void SetSex(Sex s)
        {
            this.sex = s;
        }

        public void AddLike()
        {
            this.likes++;
        }

        public void AddDislike()
        {
            this.dislikes++;
        }

        public int GetLikes()
        {
            return this.likes;
        }

        public int GetDislikes()
        {
            return this.dislikes;
        }


    }

    // Use this for initialization
    void Start()
    {
        // Reset runs before polling starts, so each Start begins with an all-zero profile and
        // profileReady false.
        Reset();
        data = FindObjectOfType<DataStream>();
        StartCoroutine(KeepChecking());
    }

    public static bool CheckOnline()
    {
        return data.CheckOnline();

    }

    private IEnumerator KeepChecking()
    {
        // The first check runs immediately and later ones every 2.5 seconds. counter holds the
        // number of consecutive failed checks while online.
        online = CheckOnline();
        int counter = 0;
        while (true)
        {
            yield return new WaitForSeconds(2.5f);
            if (online)
            {
                if (!CheckOnline())
                {
                    counter++;
                }
                else
                {
                    counter = 0;
                }
                Debug.Log(counter);
                // Going offline needs more than 12 failed checks in a row, that is 13 misses or
                // about 32.5 seconds at 2.5 s each. One successful check resets the count to 0.
                if (counter > 12)
                {
                    online = false;
                    Debug.Log("back");
                    FindObjectOfType<UIEventHandler>().BackToStart();
                }

            }
            else
            {
                // While offline, a single successful check is enough to mark the app online and
                // load scene 1.
                if (CheckOnline())
                {
                    online = true;
                    Application.LoadLevel(1);
                }
            }
        }
    }

    /// <summary>
    /// Polls once per second until a check succeeds, then loads scene 1. Unlike KeepChecking, it
    /// stops after that.
    /// </summary>
    private IEnumerator KeepOnlineCheck()
    {
        DataStream data = FindObjectOfType<DataStream>();
        while (!online)
        {
            yield return new WaitForSeconds(1);
            online = data.CheckOnline();
        }
        Application.LoadLevel(1);
    }

    public static void Reset()
    {
        myProfile = new profile(0, 0, 0, 0, 0, 0, profile.Sex.female);
        profileReady = false;
    }

    /// <summary>
    /// Returns a copy of the struct, so calling setters on the result leaves myProfile unchanged.
    /// </summary>
    public static Settings.profile GetProfile()
    {
        return myProfile;
    }

    /// <summary>
    /// In rueckenBlick, fuss and gewicht, elements 0 and 1 are codes naming one trait: 1 emo, 2
    /// sel, 3 alt, 4 rat, 5 ext, 6 introvert, matching the dictionary keys below. rueckenRaum,
    /// haende and ruecken instead supply raw points that are added directly. A code outside the set
    /// allowed for its slot logs an error and adds nothing.
    /// </summary>
    public static void CalculateProfile(int[] rueckenBlick, int[] rueckenRaum, int[] fuss, int[] haende, int[] gewicht,
                                        int[] ruecken, Settings.profile.Sex s)
    {
        int emo = 0;
        int introvert = 0;
        int alt = 0;
        int rat = 0;
        int sel = 0;
        int ext = 0;


        // Each of these three arrays feeds a fixed pair of traits, element 0 to the first and
        // element 1 to the second.
        ext += rueckenRaum[0];
        introvert += rueckenRaum[1];
        rat += haende[0];
        alt += haende[1];
        emo += ruecken[0];
        sel += ruecken[1];

        // Each recognised code adds 5 points. Element 0 chooses among emo, sel and alt, and
        // element 1 among rat, ext and introvert.
        if (rueckenBlick[0] == 1)
        {
            emo += 5;
        }
        else if (rueckenBlick[0] == 2)
        {
            sel += 5;
        }
        else if (rueckenBlick[0] == 3)
        {
            alt += 5;
        }
        else
        {
            Debug.LogError("Wrong Assertion");
        }

        if (rueckenBlick[1] == 4)
        {
            rat += 5;
        }
        else if (rueckenBlick[1] == 5)
        {
            ext += 5;
        }
        else if (rueckenBlick[1] == 6)
        {
            introvert += 5;
        }
        else
        {
            Debug.LogError("Wrong Assertion");
        }

        if (fuss[0] == 1)
        {
            emo += 5;
        }
        else if (fuss[0] == 2)
        {
            sel += 5;
        }
        else if (fuss[0] == 3)
        {
            alt += 5;
        }
        else
        {
            Debug.LogError("Wrong Assertion");
        }

        if (fuss[1] == 4)
        {
            rat += 5;
        }
        else if (fuss[1] == 5)
        {
            ext += 5;
        }
        else if (fuss[1] == 6)
        {
            introvert += 5;
        }
        else
        {
            Debug.LogError("Wrong Assertion");
        }

        // gewicht mixes the groups: element 0 accepts ext, sel or alt, and element 1 accepts emo,
        // rat or introvert.
        if (gewicht[0] == 5)
        {
            ext += 5;
        }
        else if (gewicht[0] == 2)
        {
            sel += 5;
        }
        else if (gewicht[0] == 3)
        {
            alt += 5;
        }
        else
        {
            Debug.LogError("Wrong Assertion");
        }

        if (gewicht[1] == 1)
        {
            emo += 5;
        }
        else if (gewicht[1] == 4)
        {
            rat += 5;
        }
        else if (gewicht[1] == 6)
        {
            introvert += 5;
        }
        else
        {
            Debug.LogError("Wrong Assertion");
        }

        Dictionary<int, float> d = new Dictionary<int, float>();
        d.Add(1, emo);
        d.Add(2, sel);
        d.Add(3, alt);
        d.Add(4, rat);
        d.Add(5, ext);
        d.Add(6, introvert);


        // The dictionary always holds six entries, so the loop always replaces the initial 1 with
        // the largest score.
        float max = 1;
        foreach (KeyValuePair<int, float> value in d.OrderByDescending(key => key.Value))
        {
            max = value.Value;
            break;
        }

        // Scales each score relative to the maximum, so the largest becomes 5. Example: emo 15,
        // sel 5, alt 0, rat 10, ext 20, introvert 5 gives max 20 and 3.75, 1.25, 0.2, 2.5, 5,
        // 1.25. A result of 0 becomes 0.2, so no trait ends up exactly zero.
        for (int i = 1; i <= d.Count; i++)
        {
            d[i] = (d[i] / max) * 5;
            if (d[i] == 0)
            {
                d[i] = 0.2f;
            }
        }


        // The profile constructor order is emo, alt, intr, rat, sel, ext, so dictionary keys are
        // picked out of sequence here: 1 emo, 3 alt, 6 introvert, 4 rat, 2 sel, 5 ext.
        myProfile = new profile(d[1], d[3], d[6], d[4], d[2], d[5], s);

    }

    /// <summary>
    /// Uses its own numbering (1 emo, 2 rat, 3 sel, 4 alt, 5 introvert, 6 ext), not the keys of
    /// CalculateProfile. Any other number changes nothing.
    /// </summary>
    private static void SetProfileValues(int attribute, int value)
    {
        if (attribute == 1)
        {
            SetEmotional(value);
            return;
        }
        else if (attribute == 2)
        {
            SetRational(value);
            return;
        }
        else if (attribute == 3)
        {
            SetSelfCenteredness(value);
            return;
        }
        else if (attribute == 4)
        {
            SetAltruistic(value);
            return;
        }
        else if (attribute == 5)
        {
            SetIntrovert(value);
            return;
        }
        else if (attribute == 6)
        {
            SetExtrovert(value);
            return;
        }
    }

    /// <summary>
    /// Calls the struct method on the static field itself, so the stored profile is changed in
    /// place rather than a copy. The int argument is widened to float.
    /// </summary>
    public static void SetEmotional(int emo)
    {
        Settings.myProfile.SetEmotional(emo);
    }

    public static void SetAltruistic(int alt)
    {
        Settings.myProfile.SetAltruistic(alt);
    }

    public static void SetIntrovert(int intr)
    {
        Settings.myProfile.SetIntrovert(intr);
    }

    public static void SetRational(int rat)
    {
        Settings.myProfile.SetRational(rat);
    }

    public static void SetSelfCenteredness(int sel)
    {
        Settings.myProfile.SetSelfCenteredness(sel);
    }

    public static void SetExtrovert(int ext)
    {
        Settings.myProfile.SetExtrovert(ext);
    }

    /// <summary>
    /// Device identifier and OS are read only when tracking is allowed. Turning tracking off later
    /// leaves any values read earlier in place.
    /// </summary>
    internal static void SetTrack(bool track)
    {
        allowTracking = track;
        if (track)
        {
            deviceID = SystemInfo.deviceUniqueIdentifier;
            userOs = SystemInfo.operatingSystem;
        }
    }
}
