using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FakeSmtp
{
    /// <summary>
    /// Listens on one address and port, holds a plain SMTP session with one client on a background
    /// thread, and stops listening once that client has quit or gone.
    /// </summary>
    public class MailListener
    {
        private readonly MailServer owner;
        private readonly TcpListener listener;
        private Thread thread;
        private string mailFolder;

        public bool OutputToFile { get; set; }

        public bool IsThreadAlive
        {
            get { return thread != null && thread.IsAlive; }
        }

        public MailListener(MailServer owner, IPAddress address, int port)
        {
            this.owner = owner;
            listener = new TcpListener(address, port);
        }

        public void Start()
        {
            // Read here, since Application is for the main thread.
            mailFolder = Path.Combine(Application.persistentDataPath, "mails");
            listener.Start();
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run()
        {
            try
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
                    writer.NewLine = "\r\n";
                    writer.AutoFlush = true;
                    writer.WriteLine("220 localhost SMTP ready");

                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string command = line.Length < 4 ? line.ToUpperInvariant() : line.Substring(0, 4).ToUpperInvariant();
                        if (command == "QUIT")
                        {
                            writer.WriteLine("221 Bye");
                            break;
                        }
                        else if (command == "DATA")
                        {
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            StringBuilder mail = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                            {
                                // A leading dot of the text was doubled by the client.
                                mail.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                            }
                            Received(mail.ToString());
                            writer.WriteLine("250 OK");
                        }
                        else if (command == "HELO" || command == "EHLO" || command == "MAIL" || command == "RCPT" || command == "RSET" || command == "NOOP")
                        {
                            writer.WriteLine("250 OK");
                        }
                        else
                        {
                            writer.WriteLine("502 Command not implemented");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
            finally
            {
                listener.Stop();
            }
        }

        private void Received(string mail)
        {
            Debug.Log("mail received:\n" + mail);
            if (OutputToFile)
            {
                Directory.CreateDirectory(mailFolder);
                File.WriteAllText(Path.Combine(mailFolder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff") + ".eml"), mail);
            }
        }
    }
}
