using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using FakeSmtp;
using UnityEngine;
using Xunit;

public class MailListenerTests
{
    [Fact]
    public void ReceivesOneMailAndWritesItToAFile()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        Host.Reset();
        Host.PersistentDataPath = dir;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var listener = new MailListener(new GameObject("Mail").AddComponent<MailServer>(), IPAddress.Loopback, port);
        listener.OutputToFile = true;
        listener.Start();
        using (var client = new SmtpClient("127.0.0.1", port))
        {
            client.Send("sender@museum.example", "receiver@museum.example", "Objekt", "Ein altes Foto");
        }
        for (int i = 0; i < 100 && listener.IsThreadAlive; i++) Thread.Sleep(50);

        Assert.False(listener.IsThreadAlive);
        string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(dir, "mails"))));
        Assert.Contains("Subject: Objekt", mail);
        Assert.Contains("Ein altes Foto", mail);
    }
}
