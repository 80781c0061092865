using UnityEngine;
using System.Security.Cryptography;
#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#else
public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
#endif

public enum SocialNetwork
{
	NoNetwork,
	Facebook,
	GameCenter,
	PlayServices
}
