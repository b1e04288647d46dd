/*
 * Stands in for the user interface and the file host. Ui resets the global Messenger, records
 * every tip message and answers every confirm with yes; Until polls a condition for up to thirty
 * seconds. FileServer binds an HttpListener to a free loopback port and answers each request from
 * an in-memory table. One file name can be held until Release is set, so a case can act while a
 * download is still in flight and later learn when that request finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.Models.Message;
using PrilaTec.ViewModel;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Stands where the user stands: a new Messenger, the tips shown, and the answer to every
    /// confirm.
    /// </summary>
    public class Ui
    {
        /// <summary>
        /// Tip runs on whichever thread sends the message, which may not be the test thread, so
        /// both writes and reads take the lock.
        /// </summary>
        private readonly List<string> tips = new List<string>();

        public Ui()
        {
            // Reset replaces the default Messenger, dropping earlier cases' recipients; view
            // models therefore have to be created after Ui, or they lose their registrations.
            Messenger.Reset();
            Messenger.Default.Register<MessageContainer>(this, MessengeTokens.MsgTip, Tip);
            Messenger.Default.Register<MessageContainer>(this, MessengeTokens.MsgConfirm, Confirm);
        }

        private void Tip(MessageContainer message)
        {
            lock (tips) tips.Add(message.Content);
        }

        private void Confirm(MessageContainer message)
        {
            // Accepts every confirmation, so commands that ask first go on.
            message.ConfirmCallback(true);
        }

        public bool Saw(string tip)
        {
            lock (tips) return tips.Contains(tip);
        }

        public void Send<T>(T message, string token)
        {
            Messenger.Default.Send(message, token);
        }

        /// <summary>
        /// Polls every 20 ms and throws a TimeoutException carrying the description after 30
        /// seconds, so a stuck background job fails the case instead of hanging it.
        /// </summary>
        public static void Until(Func<bool> done, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(30)) throw new TimeoutException(what);
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>
    /// Serves files from memory on 127.0.0.1, as the server's file store would.
    /// </summary>
    public sealed class FileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly string Url;
        /// <summary>The file whose answer waits until Release is set; Held and Answered tell how far it got.</summary>
        public string HeldBack;
        public readonly ManualResetEvent Release = new ManualResetEvent(false);
        public volatile bool Held, Answered;

        public FileServer()
        {
            // Port 0 lets the system choose a free port; the probe is stopped so the HttpListener
            // can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        private void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                // The next receive is armed before this request is handled, so requests are served
                // concurrently and a held request doesn't block the others.
                listener.BeginGetContext(Serve, null);
            }
            catch (Exception)
            {
                // EndGetContext throws once Dispose has closed the listener, which ends the
                // receive loop.
                return;
            }
            // The path without its leading slash is the key into Files, so a URL of Url + "D1.zip"
            // looks up "D1.zip".
            string name = context.Request.Url.AbsolutePath.TrimStart('/');
            if (name == HeldBack)
            {
                Held = true;
                // Held tells the test that the request has arrived; the request thread then blocks
                // until Release is set.
                Release.WaitOne();
            }
            byte[] data;
            try
            {
                if (Files.TryGetValue(name, out data))
                {
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                }
                else
                {
                    // Names not in Files answer 404, which the cases use to make a download fail.
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client has gone, as a cancelled download does.
            }
            // Set after the answer is written or abandoned, so a case knows the held request has
            // finished.
            if (name == HeldBack) Answered = true;
        }

        /// <summary>
        /// Writes one entry whose content is its own name; leaveOpen keeps the memory stream usable
        /// after the archive is disposed, and the archive is disposed before ToArray so the
        /// finished zip is captured.
        /// </summary>
        public static byte[] Zip(string entryName)
        {
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(zip.CreateEntry(entryName).Open()))
                {
                    writer.Write(entryName);
                }
                return memory.ToArray();
            }
        }

        public void Dispose()
        {
            // Lets any held request go first, so its thread doesn't stay blocked after the
            // listener closes.
            Release.Set();
            listener.Close();
        }
    }
}
