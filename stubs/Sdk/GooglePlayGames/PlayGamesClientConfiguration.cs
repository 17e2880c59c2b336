// Stand-in for Google Play Games' GooglePlayGames.BasicApi.PlayGamesClientConfiguration: holds what the sign-in asks for.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool EnableEmail { get; private set; }

        /// <summary>
        /// Unlike the Google Play Games plug-in's Builder, which offers many sign-in options, this
        /// one offers only the email request.
        /// </summary>
        public class Builder
        {
            private bool requestEmail;

            public Builder RequestEmail()
            {
                requestEmail = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableEmail = requestEmail };
            }
        }
    }
}
