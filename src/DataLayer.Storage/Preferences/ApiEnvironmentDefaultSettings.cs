/*
 * Fixed API settings: the production base URI, the client id and default client secret, and the
 * names of the production, beta and development environments with their staging variants.
 */
namespace DataLayer.Storage.Preferences
{
    public class ApiEnvironmentDefaultSettings
    {
        public static string ProductionWebApiBaseUri => "https://renrofen-api.vendor.example/api/";

        public static string ProductionEnvironmentName => "Production";

        public static string ClientId => "<CLIENT_ID>";

        public static string DefaultClientSecret => "<CLIENT_SECRET>";

        public static string ProductionStagingEnvironmentName => "Production-Staging";

        public static string BetaEnvironmentName => "Beta";

        public static string BetaStagingEnvironmentName => "Beta-Staging";

        public static string DevelopmentEnvironmentName => "Development";

        public static string DevelopmentStagingEnvironmentName => "Development-Staging";
    }
}
