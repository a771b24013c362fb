/*
 * Parses one semicolon-separated line per rack into dictionaries keyed by the rack number in the
 * first field. They hold title, donor, first sentence, paragraphs, image and audio names, and six
 * integer trait scores. Parsing also starts image downloads through DataStream for the main
 * picture and five numbered variants. The getters look entries up by rack number and throw
 * KeyNotFoundException for a rack that was never parsed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextParser : MonoBehaviour {


    [SerializeField]
    Dictionary<int, string> titles = new Dictionary<int, string>();
    [SerializeField]
    Dictionary<int, string> donor = new Dictionary<int, string>();
    [SerializeField]
    Dictionary<int, string> firstSentence = new Dictionary<int, string>();
    [SerializeField]
    Dictionary<int, string[]> exhibitText = new Dictionary<int, string[]>();
    [SerializeField]
    Dictionary<int, string> imageName = new Dictionary<int, string>();
    [SerializeField]
    Dictionary<int, string> audioName = new Dictionary<int, string>();

    [SerializeField]
    Dictionary<int, int> emotional = new Dictionary<int, int>();
    [SerializeField]
    Dictionary<int, int> altruistic = new Dictionary<int, int>();
    [SerializeField]
    Dictionary<int, int> introvert = new Dictionary<int, int>();
    [SerializeField]
    Dictionary<int, int> rational = new Dictionary<int, int>();
    [SerializeField]
    Dictionary<int, int> selfCenteredness = new Dictionary<int, int>();
    [SerializeField]
    Dictionary<int, int> extrovert = new Dictionary<int, int>();

    /// <summary>
    /// Highest rack number parsed so far, not the number of lines.
    /// </summary>
    public int count { get; private set; }
    DataStream dataStream;


    public void ParseText(string t)
    {
        int rackNumber = -1;
        // Takes everything before the first ';' as the rack number and strips that prefix plus the
        // ';' from t. Example: "12;Title;..." yields 12 and "Title;...". int.Parse throws if the
        // prefix is not a number.
        for (int i = 0; i < t.Length; i++)
        {
            if (t[i] == ';')
            {
                string r = "";
                for (int d = 0; d < i; d++)
                {
                    r += t[d];
                }
                rackNumber = int.Parse(r);
                t = t.Remove(0, i + 1);
                break;
            }
        }

        // A line with no ';' leaves rackNumber at -1 and is ignored.
        if (rackNumber < 0)
        {
            Debug.LogWarning("CSV File Corrupted");
            return;
        }
        if (rackNumber > count)
        {
            count = rackNumber;
        }

        // Empty fields keep their place, so a blank column leaves the later fields where they are.
        string[] info = t.Split(new string[] { ";" }, System.StringSplitOptions.None);
        // Rows with 11 or fewer fields, or with a blank trait, are replaced by an empty row with all
        // traits zero, so the rack still exists.
        if (info.Length <= 11 || System.Array.IndexOf(info, "", 6, 6) >= 0)
            info = new string[] { "", "", "", "'<p> </p>'", "", "", "0", "0", "0", "0", "0", "0" };
        // Dictionary.Add throws if the same rack number is parsed twice. Field 3 is the exhibit
        // text, which is stored split further below.
        titles.Add(rackNumber, info[0]);
        donor.Add(rackNumber, info[1]);
        firstSentence.Add(rackNumber, info[2]);
        imageName.Add(rackNumber, info[4]);
        audioName.Add(rackNumber, info[5]);
        // Fields 6 to 11 must be integers, or int.Parse throws.
        emotional.Add(rackNumber, int.Parse(info[6]));
        altruistic.Add(rackNumber, int.Parse(info[7]));
        introvert.Add(rackNumber, int.Parse(info[8]));
        rational.Add(rackNumber, int.Parse(info[9]));
        selfCenteredness.Add(rackNumber, int.Parse(info[10]));
        extrovert.Add(rackNumber, int.Parse(info[11]));

        // Breaks the HTML-like text into paragraphs on <p>, </p> and line breaks, dropping empty
        // pieces.
        string[] paragraph = info[3].Split(new string[] { "</p>", "<p>", "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        exhibitText.Add(rackNumber, paragraph);

        DataStream data = FindObjectOfType<DataStream>();
        data.DownloadImage(imageName[rackNumber]);

        if (string.IsNullOrEmpty(imageName[rackNumber]))
            return;

        // Variant names come from the part before the first ".jpg": "vase.jpg" requests vase_1.jpg
        // through vase_5.jpg.
        if (imageName[rackNumber].Contains(".jpg"))
        {
            string baseName = imageName[rackNumber].Split(new string[] { ".jpg" }, System.StringSplitOptions.RemoveEmptyEntries)[0];
            for (int i = 1; i <= 5; i++)
            {
                data.DownloadImage(baseName + "_" + i.ToString() + ".jpg");
            }
            Debug.Log(baseName);
        }
        else
        {
            // A name without ".jpg" gets the same five variants and is then stored with ".jpg"
            // appended, so "vase" is later returned by GetImageName as "vase.jpg".
            string baseName = imageName[rackNumber];
            for (int i = 1; i <= 5; i++)
            {
                data.DownloadImage(baseName + "_" + i.ToString() + ".jpg");
            }
            imageName[rackNumber] = baseName + ".jpg";
        }


    }

    public string GetAudio(int rack)
    {
        return audioName[rack];
    }

    public int GetRackCounts()
    {
        return this.count;
    }

    public string GetTitle(int rack)
    {
        return titles[rack];
    }

    public string GetDonor(int rack)
    {
        return donor[rack];
    }

    public string GetFirstSentence(int rack)
    {
        return firstSentence[rack];
    }

    public string[] GetExhibitText(int rack)
    {
        return exhibitText[rack];
    }

    public string GetImageName(int rack)
    {
        return imageName[rack];
    }

    public int GetEmotional(int rack)
    {
        return emotional[rack];
    }

    public int GetAltruistic(int rack)
    {
        return altruistic[rack];
    }

    public int GetIntrovert(int rack)
    {
        return introvert[rack];
    }

    public int GetRational(int rack)
    {
        return rational[rack];
    }

    public int GetSelfCenteredness(int rack)
    {
        return selfCenteredness[rack];
    }

    public int GetExtrovert(int rack)
    {
        return extrovert[rack];
    }


}
