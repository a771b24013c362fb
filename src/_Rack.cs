/*
 * Holds one rack's data behind private setters, so it changes only through the SetRack overloads.
 * They take explicit values, another _Rack, or a rack number looked up in TextParser.
 */
using System.Collections.Generic;
using UnityEngine;

public class _Rack : MonoBehaviour {
    public int fach { get; private set; }
    public string titel { get; private set; }
    public string spender { get; private set; }
    public List<string> text { get; private set; }
    public List<Sprite> bilder { get; private set; }
    public AudioClip audiodatei { get; private set; }
    /// <summary>
    /// get the information
    /// </summary>
    /// <param name="f">fach number</param>
    /// <param name="t">title</param>
    /// <param name="s">sponsor</param>
    /// <param name="ts">additional text</param>
    /// <param name="im">additional image</param>
    /// <param name="a">audio file</param>
    public void SetRack(int f, string t, string s, string[] ts, Sprite[] im, AudioClip a)
    {
        fach = f;
        titel = t;
        spender = s;
        audiodatei = a;

        bilder = new List<Sprite>();
        text = new List<string>();

        // The arrays are copied element by element into fresh lists; a null ts or im throws at
        // .Length.
        for (int i = 0; i < ts.Length; i++)
        {

            
            text.Add(ts[i]);
        }

        for (int i = 0; i< im.Length; i++)
        {
            
            bilder.Add(im[i]);
        }
        
    }

    public void SetRack(_Rack nRack)
    {
        fach = nRack.fach;
        titel = nRack.titel;
        spender = nRack.spender;
        audiodatei = nRack.audiodatei;
        // The lists are shared with nRack rather than copied, so changes made through either rack
        // show in both.
        bilder = nRack.bilder;
        text = nRack.text;
    }

    public void SetRack(int r)
    {
        TextParser p = FindObjectOfType<TextParser>();
        fach = r;
        titel = p.GetTitle(r);
        spender = p.GetDonor(r);
        // This overload leaves the audio clip null and the image list empty; only the texts come
        // from TextParser.
        audiodatei = null;

        bilder = new List<Sprite>();
        text = new List<string>();

        string[] temp = p.GetExhibitText(r);
        for (int i = 0; i < temp.Length; i++)
        {
            
            text.Add(temp[i]);
        }
    }
}
