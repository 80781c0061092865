using System.Linq;

namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// Where to get the data from.
    /// </summary>
    public enum DataSource {
        /// <summary>Uses a local cache, if present. If not present, uses the network to
        /// obtain the data and store it into the cache.</summary>
        ReadCacheOrNetwork,

        /// <summary>Obtains the data from the network rather than loading it from a cache.</summary>
        ReadNetworkOnly

    }
}
