/*
 * Runs one HTTP GET on a background thread and lets a coroutine wait for it to finish. A caller
 * builds SHWebRequest with a URI and query parameters, calls Run, iterates Wait until Running
 * turns false, and then reads Result or Error. Run and the worker thread share the result, error
 * and running fields. The static constructor registers HttpRequestCreator for the http prefix
 * before the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Collections;

namespace EvteLio.SpaceHulk.Multiplayer
{
    public class HttpRequestCreator : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            return (WebRequest.Create(uri));
        }
    }

    public class SHWebRequest
    {
        private string uri = string.Empty;
        private Dictionary<string, string> parameters;

        private string result = string.Empty;
        private bool running;
        private Exception error;

        private Thread runThread;

        public SHWebRequest(string uri, Dictionary<string, string> parameters)
        {
            this.uri = uri;
            this.parameters = parameters;
        }

        static SHWebRequest()
        {
            WebRequest.RegisterPrefix("http", new HttpRequestCreator());
        }

        public Exception Error
        {
            get { return error; }
        }

        public Dictionary<string, string> Parameters
        {
            get { return parameters; }
        }

        public string Result
        {
            get { return result; }
        }

        public bool Running
        {
            get { return running; }
        }

        public string Uri
        {
            get { return uri; }
        }

        /// <summary>
        /// A second Run while a request is in flight is refused with a logged error. Otherwise the
        /// previous Result and Error are cleared before the new thread starts.
        /// </summary>
        public void Run()
        {
            if(running)
            {
                Debugger.LogError("Web request to uri: " + uri + " is already running");
                return;
            }

            running = true;
            result = string.Empty;
            error = null;
            runThread = new Thread(RequestThread);
            runThread.Name = "SHWebRequest";
            runThread.Start();
        }

        /// <summary>
        /// Yields once per loop until the worker thread clears running, so a caller can iterate it
        /// from a coroutine.
        /// </summary>
        public IEnumerator Wait()
        {
            while(running)
                yield return 1;
        }

        /// <summary>
        /// Each parameter becomes a query-string pair on the URI. Any exception, including one from
        /// a null parameter dictionary, is stored in Error and leaves Result empty; running is
        /// cleared either way.
        /// </summary>
        private void RequestThread()
        {
            WebClient client = new WebClient();
            try
            {
                foreach(KeyValuePair<string, string> pair in parameters)
                    client.QueryString.Add(pair.Key, pair.Value);

                result = client.DownloadString(uri);
            }
            catch(Exception e)
            {
                error = e;
            }

            running = false;
        }
    }
}
