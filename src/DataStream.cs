/*
 * Talks to an HTTP server using Basic authentication and keeps downloaded images in an images
 * folder under persistentDataPath. Each request method builds a GET with the same authorization
 * setup and reads the whole body synchronously. Network errors become false or null.
 * LoadTextFromServer and LoadTextFromLocal cut one CSV text into per-rack chunks at the
 * "\n<number>;" line starts. Image names are queued with DownloadImage first, then
 * StartImageDownload fetches the missing ones while scaling a loading bar. LoadImageFromFile later
 * turns those files into sprites, and EraseData empties the folder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Text;
using System.IO;
using System;
using UnityEngine.SceneManagement;

public class DataStream : MonoBehaviour
{
    public int testLED;

    [SerializeField]
    private string user = "YOUR_USER";
    [SerializeField]
    private string password = "YOUR_PASSWORD";
    [SerializeField]
    public string address = "192.168.1.196";

    /// <summary>
    /// max number of racks in whole museum
    /// </summary>
    [SerializeField]
    private int maxRacks = 57;

    /// <summary>
    /// Names queued by DownloadImage and enumerated by DownloadImageFile; add them before
    /// StartImageDownload, because changing a List during its foreach throws.
    /// </summary>
    List<string> imagesToDownload = new List<string>();

    /// <summary>
    /// Body that CheckOnline expects back, compared after line feeds are stripped.
    /// </summary>
    private string answerRequest = "YOUR_SERVER_ANSWER_TOKEN";

    /// <summary>
    /// Returns true only when response.php answers with exactly the expected token once line feeds
    /// are removed. Any exception, including a refused connection or an HTTP error status, gives
    /// false. GetResponse blocks the calling thread until the server answers or the request fails.
    /// </summary>
    public bool CheckOnline()
    {
        WebRequest request = WebRequest.Create("http://" + address + "/response.php");
        // The header carries "user:password" as UTF-8 bytes in Base64, so the first request
        // already has the credentials without waiting for a challenge.
        string authInfo = user + ":" + password;
        authInfo = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
        request.Headers.Add("Authorization", "Basic " + authInfo);
        request.Credentials = new NetworkCredential(user, password);
        request.Method = "GET";
        request.Proxy = null;
        request.PreAuthenticate = true;


        Stream objStream = null;


        try
        {
            WebResponse response = request.GetResponse();
            objStream = response.GetResponseStream();

            StreamReader objReader = new StreamReader(objStream);
            
            String objResponse = objReader.ReadToEnd();
            objReader.Close();

            return objResponse.Replace("\n", string.Empty) == answerRequest;
        }
        catch
        {
            return false;
        }

    }

    /// <summary>
    /// Splits only s[0] and returns maxRacks + 1 entries (58 with the default), in the same layout
    /// LoadTextFromServer produces.
    /// </summary>
    public string[] LoadTextFromLocal()
    {
        TextAsset[] text = Resources.LoadAll<TextAsset>("text");
        string[] s = new string[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            s[i] = text[i].text;
            
        }

        List<string> resultingString = new List<string>();

        // Each pass cuts at the line that starts the next rack. For "head\n1;A\n2;B", pass 0
        // splits on "\n1;" and stores "head", and pass 1 splits on "\n2;" and stores "\n1;A". So
        // entry i holds rack i's line with its "\n<i>;" prefix, and entry 0 holds whatever
        // precedes rack 1.
        for (int i = 0; i <= maxRacks; i++)
        {
            string[] temp = s[0].Split(new string[] { "\n" + (i+1).ToString() + ";" }, 2, StringSplitOptions.RemoveEmptyEntries);
            resultingString.Add(temp[0]);

            // Only the stored prefix is removed, so the marker stays and the remainder again
            // starts at the next rack's line.
            s[0] = s[0].Remove(0, temp[0].Length);
        }

        return resultingString.ToArray();
    }

    /// <summary>
    /// fügt die responses vom Server zusammen und verteilt diese Auf die einzelnen Racks
    /// </summary>
    /// <returns></returns>
    public string[] LoadTextFromServer()
    {
        string file = "exponatInfos.csv";
        WebRequest request = WebRequest.Create("http://" + address + "/" + file);

        string authInfo = user + ":" + password;
        authInfo = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
        request.Headers.Add("Authorization", "Basic " + authInfo);
        request.Credentials = new NetworkCredential(user, password);
        request.Method = "GET";
        request.Proxy = null;
        request.PreAuthenticate = true;


        Stream objStream = null;


        try
        {
            WebResponse response = request.GetResponse();
            objStream = response.GetResponseStream();

            StreamReader objReader = new StreamReader(objStream);

            String objResponse = objReader.ReadToEnd();
            objReader.Close();

            List<string> resultingString = new List<string>();

            // If a marker is missing, temp[0] takes the whole remainder and leaves an empty
            // string. The next pass's Split of it returns no entries, so temp[0] throws and the
            // catch returns null.
            for (int i = 0; i <= maxRacks; i++)
            {
                string[] temp = objResponse.Split(new string[] { "\n" + (i + 1).ToString() + ";" }, 2, StringSplitOptions.RemoveEmptyEntries);
                resultingString.Add(temp[0]);

                objResponse = objResponse.Remove(0, temp[0].Length);
            }

            // The flag is raised here and on the failure path below, so it is set whether or not
            // the text arrived.
            StartUp.next = true;

            return resultingString.ToArray();
        }
        catch(Exception e)
        {
            Debug.Log("failed to connect " + e.Message);
            StartUp.next = true;
            return null;
        }
    }

    /// <summary>
    /// True only when the body is exactly the rack number as text (rack 12 expects "12", with no
    /// trailing newline). A different body or a connection error gives false. DetailPerspective
    /// calls this repeatedly while a detail view is open.
    /// </summary>
    public bool SetLEDHighlight(int rack)
    {
        WebRequest request = WebRequest.Create("http://" + address + "/highlightrack.php?rack=" + rack.ToString());
        string authInfo = user + ":" + password;
        authInfo = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
        request.Headers.Add("Authorization", "Basic " + authInfo);
        request.Credentials = new NetworkCredential(user, password);
        request.Method = "GET";
        request.Proxy = null;
        request.PreAuthenticate = true;

        Stream objStream = null;

        try
        {
            WebResponse response = request.GetResponse();
            objStream = response.GetResponseStream();

            StreamReader objReader = new StreamReader(objStream);

            String objResponse = objReader.ReadToEnd();
            objReader.Close();

            if(objResponse == rack.ToString())
            {
                return true;
            }
            return false;
            
        }
        catch
        {
            Debug.LogError("failed to connect");
            return false;
        }
    }

    /// <summary>
    /// Starts the setrack.php request as a coroutine and returns at once, so the caller gets no
    /// result.
    /// </summary>
    public void SetLEDLiked(int rack)
    {
        StartCoroutine(HighlightLED(rack));
    }

    /// <summary>
    /// Repeats the request every half second until one succeeds, whatever its body. stopper counts
    /// failures, and the seventh failure (stopper 7 &gt; 6) ends the coroutine. Each GetResponse
    /// still blocks the frame it runs in.
    /// </summary>
    IEnumerator HighlightLED(int rack)
    {
        bool reached = false;
        int stopper = 0;

        while (!reached)
        {
            WebRequest request = WebRequest.Create("http://" + address + "/setrack.php?rack=" + rack.ToString());
            string authInfo = user + ":" + password;
            authInfo = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
            request.Headers.Add("Authorization", "Basic " + authInfo);
            request.Credentials = new NetworkCredential(user, password);
            request.Method = "GET";
            request.Proxy = null;
            request.PreAuthenticate = true;

            Stream objStream = null;

            try
            {
                WebResponse response = request.GetResponse();
                objStream = response.GetResponseStream();

                StreamReader objReader = new StreamReader(objStream);

                String objResponse = objReader.ReadToEnd();
                objReader.Close();
                reached = true;
                Debug.Log("connecting " + reached);

            }
            catch
            {
                Debug.LogError("failed to connect");
                reached = false;
                stopper++;
            }

            if (stopper > 6)
            {
                yield break;
            }

            yield return new WaitForSeconds(.5f);
        }
    }

    /// <summary>
    /// The using block disposes the reader even if reading throws.
    /// </summary>
    string LoadFile(string pathAndFile)
    {
        string resultingString;

        using (StreamReader sr = new StreamReader(pathAndFile, System.Text.Encoding.UTF8))
        {
            resultingString = sr.ReadToEnd();

            sr.Close();
        }

        return ( resultingString);
    }
    
    /// <summary>
    /// Needs an active object named Ladebildschirm with splash/herz below it, since GameObject.Find
    /// only returns active objects. It deactivates that object when all names are processed.
    /// </summary>
    IEnumerator DownloadImageFile()
    {
        Transform ladebalken = GameObject.Find("Ladebildschirm").transform.Find("splash").Find("herz");

        float percent = 0;
        // Each name adds percentStep / 100 = 1 / count to the bar's x scale, so with 4 names the
        // bar goes 0.25, 0.5, 0.75, 1.
        float percentStep = 100F/ imagesToDownload.Count;

        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/images/");

        if (!Directory.Exists(dir.FullName))
        {
            dir.Create();
            yield return new WaitForSeconds(0.2F);
        }

        yield return new WaitForFixedUpdate();
        foreach (string filename in imagesToDownload)
        {
            // Skipped files advance the bar too.
            percent += (percentStep / 100);
            ladebalken.localScale = new Vector3(percent, 1f, 1f);

            // Names that are empty or only spaces split into no pieces and are skipped.
            string[] tmp = filename.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
            if (tmp.Length < 1)
            {
                continue;
            }

            string trueFile = string.Empty;
            // A name without ".jpg" gets it appended, so "vase" is stored and requested as
            // "vase.jpg".
            if (filename.Contains(".jpg"))
            {
                trueFile = filename;

            }
            else
            {
                trueFile = filename + ".jpg";
            }

            // Names that resolve outside the image folder are skipped. Files already on disk are
            // not fetched again, so only EraseData forces a fresh download.
            string targetPath = ImagePath(trueFile);
            if (targetPath == null)
            {
                continue;
            }

            if (File.Exists(targetPath))
            {
                continue;
            }

            string url = "http://" + address + "/images/" + trueFile;
            WWW www = new WWW(url);

            // Polls every frame until the transfer is complete, so files are fetched one at a
            // time.
            while (www.progress != 1)
            {
                yield return new WaitForEndOfFrame();
            }
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            // Bodies under 500 bytes are dropped without writing a file, so that name stays
            // missing and is requested again on the next run.
            if (www.size < 500)
            {
                www.Dispose();
            }
            else
            {
                System.IO.File.WriteAllBytes(targetPath, www.bytes);
                www.Dispose();
            }

        }
        
        GameObject.Find("Ladebildschirm").SetActive(false);
    }
    
    /// <summary>
    /// converts an image in the file system to a sprite in unity
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public Sprite LoadImageFromFile(string file)
    {
        // Returns null for an empty name, for a name leading outside the image folder, or for a
        // missing file. The name is used as given, without the ".jpg" appending the download
        // applies.
        if (string.IsNullOrEmpty(file))
        {
            return null;
        }

        if (ImagePath(file) == null)
        {
            return null;
        }

        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/images/" + file);

        try
        {
            if (!File.Exists(dir.FullName)) { return null; }
        }
        catch
        {
            return null;
        }
            Texture2D t2d = LoadTexture(dir.ToString());

            // The sprite covers the whole texture, pivots at its bottom-left corner and maps 100
            // pixels to one unit.
            Sprite sprite = Sprite.Create(t2d, new Rect(0f, 0f, t2d.width, t2d.height), new Vector2(0f, 0f), 100F);
            return sprite;

       
    }
    
    private Texture2D LoadTexture(string FilePath)
    {
        // Load a PNG or JPG file from disk to a Texture2D
        // Returns null if load fails
        if (File.Exists(FilePath))
        {
            Texture2D Tex2D;
            byte[] FileData;
            FileData = File.ReadAllBytes(FilePath);
            Tex2D = new Texture2D(2, 2);           // Create new "empty" texture
            if (Tex2D.LoadImage(FileData))           // Load the imagedata into the texture (size is set automatically)
                return Tex2D;                 // If data = readable -> return texture
        }
        return null;                     // Return null if load failed
    }

    /// <summary>
    /// full path of an image file inside the local image folder, null if the name leads outside of it
    /// </summary>
    private string ImagePath(string file)
    {
        // GetFullPath resolves ".." before the prefix test, so "../x.jpg" lands beside the folder
        // and gives null. Requiring the trailing separator also rejects the folder itself and any
        // sibling whose name merely begins with "images". Invalid path characters make GetFullPath
        // throw, which also returns null.
        try
        {
            string baseDir = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "images"));
            string full = Path.GetFullPath(Path.Combine(baseDir, file));
            if (!full.StartsWith(baseDir + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                return null;
            }
            return full;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Only queues the name; nothing is fetched until StartImageDownload runs.
    /// </summary>
    public void DownloadImage(string filename)
    {
        imagesToDownload.Add(filename);
    }
    
    public void StartImageDownload()
    {
        StartCoroutine(DownloadImageFile());
    }


    /// <summary>
    /// Erases the downloaded images, so that the next start fetches the server's current ones.
    /// </summary>
    public void EraseData()
    {
        // The recursive delete removes all cached images, and a missing folder is left alone.
        string dir = Path.Combine(Application.persistentDataPath, "images");
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
    }
}
