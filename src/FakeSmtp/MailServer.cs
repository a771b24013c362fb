/*
 * Runs a local mail listener on the loopback address, port 25, from a coroutine, writing received
 * mail to files and starting a new listener whenever the previous one's thread is no longer alive.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;

namespace FakeSmtp
{
    public class MailServer : MonoBehaviour
    {
        public void StartServer() {
            StartCoroutine(Starter());
        }

        public System.Collections.IEnumerator Starter() {
            MailListener listener = null;
            Debug.Log("server is starting");
            while (true)
            {
                // Waits one fixed-update step before creating each new listener.
                yield return new WaitForFixedUpdate();
                listener = new MailListener(this, IPAddress.Loopback, 25);
                listener.OutputToFile = true;
                listener.Start();

                while (listener.IsThreadAlive)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                Debug.Log("server is running");
            }
        }
	}
}
