/*
 * Builds the fixed set of API environments the app can target. The public method puts six
 * ApiEnvironment instances in a list, and each instance comes from its own private helper that
 * sets a name, base URI, client id, client secret and production flag. Every environment takes its
 * name and the client id from ApiEnvironmentDefaultSettings. Only the two production variants use
 * the default secret, and only production takes its base URI from there; the others use string
 * literals written here. Nothing is cached, so every call builds new instances.
 */
using System.Collections.Generic;
using DataLayer.Storage.Preferences;

namespace DataLayer.Storage.Helpers
{
    public class ApiEvironmentFactory
    {
        /// <summary>
        /// Returns a new list on every call, always in this order: production, production staging,
        /// beta, beta staging, development, development staging. Anything that indexes into or
        /// displays the list sees them in that order.
        /// </summary>
        public static IEnumerable<ApiEnvironment> CreateApiEnvironmentList()
        {
            // The capacity of 6 matches the six entries below; a seventh entry would still work,
            // because the list simply grows.
            return new List<ApiEnvironment>(6)
            {
                CreateProductionEnvironment(),
                CreateProductionStagingEnvironment(),
                CreateBetaEnvironment(),
                CreateBetaStagingEnvironment(),
                CreateDevelopmentEnvironment(),
                CreateDevelopmentStagingEnvironment(),
            };
        }

        /// <summary>
        /// Production takes its name and base URI from the shared default settings, and is flagged
        /// as production.
        /// </summary>
        private static ApiEnvironment CreateProductionEnvironment()
        {
            return new ApiEnvironment(
                name: ApiEnvironmentDefaultSettings.ProductionEnvironmentName,
                apiUri: ApiEnvironmentDefaultSettings.ProductionWebApiBaseUri,
                clientId: ApiEnvironmentDefaultSettings.ClientId,
                clientSecret: ApiEnvironmentDefaultSettings.DefaultClientSecret,
                isProduction: true);
        }

        /// <summary>
        /// Production staging is also flagged as production and shares the production client id and
        /// default secret, so any check on isProduction treats it like production; only its name
        /// and base URI differ.
        /// </summary>
        private static ApiEnvironment CreateProductionStagingEnvironment()
        {
            return new ApiEnvironment(
                name: ApiEnvironmentDefaultSettings.ProductionStagingEnvironmentName,
                apiUri: "https://api-staging.planner.example/api/",
                clientId: ApiEnvironmentDefaultSettings.ClientId,
                clientSecret: ApiEnvironmentDefaultSettings.DefaultClientSecret,
                isProduction: true);
        }

        /// <summary>
        /// The beta, development and staging variants below are never flagged as production and use
        /// their own secret value.
        /// </summary>
        private static ApiEnvironment CreateBetaEnvironment()
        {
            return new ApiEnvironment(
                name: ApiEnvironmentDefaultSettings.BetaEnvironmentName,
                apiUri: "https://api-beta.planner.example/api/",
                clientId: ApiEnvironmentDefaultSettings.ClientId,
                clientSecret: "CLIENT_SECRET_PLACEHOLDER",
                isProduction: false);
        }

        /// <summary>
        /// Differs from beta only in its name and base URI.
        /// </summary>
        private static ApiEnvironment CreateBetaStagingEnvironment()
        {
            return new ApiEnvironment(
                name: ApiEnvironmentDefaultSettings.BetaStagingEnvironmentName,
                apiUri: "https://api-beta-staging.planner.example/api/",
                clientId: ApiEnvironmentDefaultSettings.ClientId,
                clientSecret: "CLIENT_SECRET_PLACEHOLDER",
                isProduction: false);
        }

        /// <summary>
        /// Same shape as beta, with its own name and base URI.
        /// </summary>
        private static ApiEnvironment CreateDevelopmentEnvironment()
        {
            return new ApiEnvironment(
                name: ApiEnvironmentDefaultSettings.DevelopmentEnvironmentName,
                apiUri: "https://api-dev.planner.example/api/",
                clientId: ApiEnvironmentDefaultSettings.ClientId,
                clientSecret: "CLIENT_SECRET_PLACEHOLDER",
                isProduction: false);
        }

        /// <summary>
        /// Differs from development only in its name and base URI.
        /// </summary>
        private static ApiEnvironment CreateDevelopmentStagingEnvironment()
        {
            return new ApiEnvironment(
                name: ApiEnvironmentDefaultSettings.DevelopmentStagingEnvironmentName,
                apiUri: "https://api-dev-staging.planner.example/api/",
                clientId: ApiEnvironmentDefaultSettings.ClientId,
                clientSecret: "CLIENT_SECRET_PLACEHOLDER",
                isProduction: false);
        }
    }
}
