/*
 * Builds a mail from UI text fields and an optional photo, then sends it over an SSL SMTP
 * connection using the serialized account settings; SetPhoto supplies the image bytes that
 * SendEmail's mail will carry.
 */
using UnityEngine;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using UnityEngine.UI;

public class MailHandler : MonoBehaviour
{

    [SerializeField] string user;
    [SerializeField] string pw;
    [SerializeField] string smtpId;
    [SerializeField] int port;
    [SerializeField] string receiver;

    /// <summary>
    /// Image bytes stored by SetPhoto; while non-null they are attached to every later mail until
    /// replaced.
    /// </summary>
    byte[] photo;

    /// <summary>
    /// Reads the form by fixed child names under infos; if a child is renamed, Find returns null
    /// and the next call throws. A copy address, if given, gets the mail as CC.
    /// </summary>
    public void SendEmail(Transform infos) {
        
        try
        {
            string brisatecAdress = infos.Find("Canvas").Find("BRISATEC Adresse").GetComponent<Text>().text;
            string kopie = infos.Find("Kopie").Find("InputField").Find("Text").GetComponent<Text>().text;
            string betreff = infos.Find("Betreff").Find("BetreffText").GetComponent<Text>().text;
            string absender = infos.Find("Absender").Find("InputField").Find("Text").GetComponent<Text>().text;
            string inhalt = infos.Find("MailBody").Find("Text").GetComponent<Text>().text;
            string mailBody = "Gesendet von: " + absender + "\n\n\n" + inhalt;
            // An empty copy address gives an empty CC list; the empty first argument means no
            // attachment path, since the photo comes from the field instead.
            StartCoroutine(SendMail("", string.IsNullOrEmpty(kopie) ? new string[] { } : new string[] { kopie }, mailBody));
        }
        catch (SmtpException e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// The body has no yield return, so all of it, including the blocking Send, runs inside the
    /// StartCoroutine call on the main thread.
    /// </summary>
    System.Collections.IEnumerator SendMail(string attachementPath, string[] copy, string body)
    {
        // Without a user name no mail is built or sent.
        if (string.IsNullOrEmpty(user)) { yield break; }

        if(!string.IsNullOrEmpty(attachementPath)) {
            Debug.LogError("Implementieren das attachement geladen wird");
        }

        //Mail versenden
        MailMessage newMail = new MailMessage();
        newMail.From = new MailAddress(user);
        newMail.To.Add(new MailAddress(receiver));
        newMail.Subject = "Objekt einreichen";
        newMail.Body = body;

        if(photo != null) {
            // The photo is written to a fixed file under persistent data, so each send overwrites
            // the previous one.
            string attachmentPath = Application.persistentDataPath + "/photo.png";
            File.WriteAllBytes(attachmentPath, photo);
            Attachment attachment = new Attachment(attachmentPath);
            newMail.Attachments.Add(attachment);
        }        

        if(copy != null && copy.Length > 0) {
            for(int i = 0; i < copy.Length; i++) {
                newMail.CC.Add(new MailAddress(copy[i]));
            }
        }

        SmtpClient smtpServer = new SmtpClient(smtpId);
        smtpServer.Port = port;
        smtpServer.Credentials = new NetworkCredential(user, pw);
        smtpServer.EnableSsl = true;
        // This callback is static on ServicePointManager, so it applies to every connection in the
        // process; it accepts a certificate only when there are no policy errors.
        ServicePointManager.ServerCertificateValidationCallback =
            delegate (object s, X509Certificate certificate,
            X509Chain chain, SslPolicyErrors sslPolicyErrors)
            { return sslPolicyErrors == SslPolicyErrors.None; };
        try {
            smtpServer.Send(newMail);
        } catch(SmtpException e) {
            Debug.Log(e);
        } finally {
            // Closes the attachment's file, so the next send can write the photo again.
            newMail.Dispose();
        }
        
    }

    public void SetPhoto(byte[] p) {
        photo = p;
    }

}
