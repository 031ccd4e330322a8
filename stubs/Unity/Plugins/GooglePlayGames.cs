// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi): signs nobody in.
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

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }

		public static PlayGamesPlatform Activate() => _instance ??= new PlayGamesPlatform();
	}
}
