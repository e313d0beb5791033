/*
 * Says whether reads may use the cache or must go to the network.
 */
namespace GooglePlayGames.BasicApi {
	public enum DataSource {
		ReadCacheOrNetwork,
		ReadNetworkOnly,
	}
}
