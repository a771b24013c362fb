using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One mail stand-in for the class: the app trusts its certificate through SSL_CERT_FILE.</summary>
public class MailStandIn : IDisposable
{
    public readonly int Port = App.FreePort();
    public readonly string Mails = Directory.CreateTempSubdirectory().FullName;
    readonly SmtpStandIn server;

    public MailStandIn()
    {
        string pem = Path.Combine(Mails, "..", Path.GetFileName(Mails) + ".pem");
        server = new SmtpStandIn(Port, "app@museum.example", "secret", Mails, pem);
        setenv("SSL_CERT_FILE", pem, 1);
        _ = server.Start();
    }

    public void Dispose() => server.Stop();

    [System.Runtime.InteropServices.DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);
}

public class MailTests : IClassFixture<MailStandIn>
{
    readonly MailStandIn mail;
    public MailTests(MailStandIn mail) { this.mail = mail; }

    void StartApp(string user)
    {
        Host.Reset();
        Host.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
        AppScene.Register(new AppScene.Options { Server = "127.0.0.1:" + App.FreePort(), MailUser = user, MailPassword = "secret",
            Smtp = "localhost", SmtpPort = mail.Port, Receiver = "exhibits@museum.example" });
        Host.LoadScene(0);
        Program.Settle();
        Program.Tap("set Mail/Absender/InputField/Text visitor@example.org");
        Program.Tap("set Mail/MailBody/Text \"Ein altes Radio\"");
    }

    [Fact]
    public void FilledFormIsDeliveredFromTheAccountToTheReceiver()
    {
        StartApp("app@museum.example");
        int before = Directory.GetFiles(mail.Mails).Length;
        Program.Tap("set Mail/Kopie/InputField/Text copy@example.org");

        Program.Tap("SendeMail Mail");

        string sent = File.ReadAllText(Directory.GetFiles(mail.Mails).OrderBy(f => f).Last());
        Assert.Equal(before + 1, Directory.GetFiles(mail.Mails).Length);
        Assert.Contains("From: app@museum.example", sent);
        Assert.Contains("To: exhibits@museum.example", sent);
        Assert.Contains("Cc: copy@example.org", sent);
        Assert.Contains("Gesendet von: visitor@example.org=0A=0A=0AEin altes Radio", sent);
    }

    [Fact]
    public void WithoutAnAccountNothingIsSent()
    {
        StartApp("");
        int before = Directory.GetFiles(mail.Mails).Length;

        Program.Tap("SendeMail Mail");

        Assert.Equal(before, Directory.GetFiles(mail.Mails).Length);
    }

    [Fact]
    public void AfterSetPhotoTheMailCarriesThePhoto()
    {
        StartApp("app@museum.example");
        string photo = Path.Combine(App.ServerData, "images", "exponat01.jpg");

        Program.Tap("Manager SetPhoto \"" + photo + "\"");
        Program.Tap("SendeMail Mail");

        string sent = File.ReadAllText(Directory.GetFiles(mail.Mails).OrderBy(f => f).Last());
        Assert.Contains("name=photo.png", sent);
        Assert.Contains("Content-Disposition: attachment", sent);
        Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(photo)).Substring(0, 68), sent);
        // The sent mail has let go of the photo's file.
        using (File.Open(Path.Combine(Application.persistentDataPath, "photo.png"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
    }

    [Fact]
    public void MailWindowOpensTheMailtoLink()
    {
        StartApp("");
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Program.Tap("MailWindow"); }
        finally { Console.SetOut(console); }

        Assert.Contains("OpenURL mailto:exhibits@museum.example?subject=Exponateinreichung", output.ToString());
    }

    [Fact]
    public void FakeSmtpReceiverOnPort25WritesAMailToAFile()
    {
        StartApp("");
        Program.Tap("Manager StartServer");

        using (var client = new SmtpClient("127.0.0.1", 25))
            client.Send("visitor@example.org", "exhibits@museum.example", "Fund", "Eine alte Uhr");
        Program.Tap("wait 1");

        string mails = Path.Combine(Application.persistentDataPath, "mails");
        Assert.Contains("Eine alte Uhr", File.ReadAllText(Assert.Single(Directory.GetFiles(mails))));
    }
}
