// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): keeps the configuration, signs nobody in.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform _instance;
		static BasicApi.PlayGamesClientConfiguration _configuration;

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => _configuration = configuration;

		public static PlayGamesPlatform Activate() => _instance ??= new PlayGamesPlatform();
	}
}
