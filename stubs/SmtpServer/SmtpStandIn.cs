// Stand-in for the mail server that receives the app's submitted objects, built on the SmtpServer
// package: 127.0.0.1 only, STARTTLS with a certificate for "localhost" made at start, AUTH with one
// user, and each message written as a file into a folder and printed.
using System;
using System.Buffers;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;

public class SmtpStandIn : MessageStore
{
    readonly string mails;
    readonly SmtpServer.SmtpServer server;
    readonly CancellationTokenSource stop = new CancellationTokenSource();

    /// <summary>Makes the certificate and writes it as PEM to certificateFile.</summary>
    public SmtpStandIn(int port, string user, string password, string mailFolder, string certificateFile)
    {
        mails = mailFolder;
        Directory.CreateDirectory(mails);
        using RSA key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("localhost");
        request.CertificateExtensions.Add(names.Build());
        using X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        File.WriteAllText(certificateFile, made.ExportCertificatePem());
        X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);

        var options = new SmtpServerOptionsBuilder().ServerName("localhost")
            .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, port)).Certificate(certificate)
                .AuthenticationRequired().AllowUnsecureAuthentication(false))
            .Build();
        var services = new SmtpServer.ComponentModel.ServiceProvider();
        services.Add(this);
        services.Add(new DelegatingUserAuthenticator((context, u, p) => u == user && p == password));
        server = new SmtpServer.SmtpServer(options, services);
    }

    public Task Start() => server.StartAsync(stop.Token);

    public void Stop() => stop.Cancel();

    public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
    {
        string message = Encoding.UTF8.GetString(buffer.ToArray());
        File.WriteAllText(Path.Combine(mails, DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff") + ".eml"), message);
        Console.WriteLine("mail received:\n" + message);
        return Task.FromResult(SmtpResponse.Ok);
    }

    /// <summary>SmtpStandIn PORT USER PASSWORD MAIL-FOLDER CERTIFICATE-PEM-FILE</summary>
    public static int Main(string[] args)
    {
        if (args.Length != 5)
        {
            Console.Error.WriteLine("usage: SmtpStandIn PORT USER PASSWORD MAIL-FOLDER CERTIFICATE-PEM-FILE");
            return 2;
        }
        var standIn = new SmtpStandIn(int.Parse(args[0]), args[1], args[2], args[3], args[4]);
        Console.WriteLine("mail server on 127.0.0.1:" + args[0] + ", certificate in " + args[4] + ", Ctrl+C stops it");
        standIn.Start().Wait();
        return 0;
    }
}
