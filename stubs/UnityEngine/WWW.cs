// Stand-in for Unity's WWW: reads file:// addresses from the disk and http:// addresses over the
// network, for real. It is done at the earliest on the frame after it was made, as a download is.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>
        /// A request gives up after twenty seconds, a limit that Unity's WWW does not set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        internal static int inFlight;
        readonly int madeInFrame = Player.frameCount;
        readonly Task<byte[]> download;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url)
        {
            download = url.StartsWith("file://") ? Task.FromResult(ReadFile(url)) : Fetch(url);
        }

        static byte[] ReadFile(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring("file://".Length));
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        static async Task<byte[]> Fetch(string url)
        {
            System.Threading.Interlocked.Increment(ref inFlight);
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref inFlight);
            }
        }

        public bool isDone
        {
            get
            {
                if (!download.IsCompleted || Player.frameCount <= madeInFrame)
                {
                    return false;
                }
                if (failure == null && data.Length == 0)
                {
                    if (download.IsFaulted)
                    {
                        failure = download.Exception.GetBaseException().Message;
                    }
                    else if (download.Result == null)
                    {
                        failure = "Couldn't open file";
                    }
                    else
                    {
                        data = download.Result;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Progress only ever jumps from 0 to 1, unlike Unity, which reports the fraction
        /// downloaded so far.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? failure : null;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }
}

namespace UnityEngine.Networking
{
    // Only so that `using UnityEngine.Networking;` resolves: the scripts use no type of it.
    internal static class NetworkingNamespace { }
}
