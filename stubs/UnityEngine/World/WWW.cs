// Stand-in for UnityEngine's WWW (engine not available here): no network; only the texture of a download is read.

namespace UnityEngine
{
    /// <summary>
    /// A download; yielding it in a coroutine waits one frame.
    /// </summary>
    public class WWW
    {
        /// <summary>
        /// A blank texture; images are not decoded.
        /// </summary>
        public Texture2D texture
        {
            get { return new Texture2D(8, 8); }
        }
    }
}
