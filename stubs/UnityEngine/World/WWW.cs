// Stand-in for UnityEngine's WWW (engine not available here): no network; a local file path is read, any other
// url fails at once with the error "offline".
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A finished download: done as soon as it is made, so yielding it in a coroutine waits no frame.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (Path.IsPathRooted(path) && File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                error = "offline";
                bytes = new byte[0];
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// A blank texture; images are not decoded.
        /// </summary>
        public Texture2D texture
        {
            get { return new Texture2D(8, 8); }
        }
    }
}
