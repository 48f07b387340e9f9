namespace RenroFen
{
    public class Constants
    {
        #region Api

        /// <summary>
        /// Provide all constants relative to API calls
        /// </summary>
        public static class Api
        {
            /// <summary>
            /// Provide all paths available to perform API calls
            /// </summary>
            public static class Paths
            {
                /// <summary>
                /// Provides a path to the Project controller
                /// </summary>
                public static string Projects => BaseApi + "/Projects";

                /// <summary>
                /// Provides the BaseApi path
                /// </summary>
                private static string BaseApi => "/api";
            }

            /// <summary>
            /// Provide all methods available to perform API calls
            /// </summary>
            public static class Methods
            {
                /// <summary>
                /// Each method name is appended to the Projects path to form a full endpoint route,
                /// so the leading slash is required.
                /// </summary>
                public static string GenerateDocuments => "/GenerateDocuments";
                public static string GetDocument => "/GetDocument";
            }

            /// <summary>
            /// Provide all API parameters
            /// </summary>
            public static class Parameters
            {
                /// <summary>
                /// Query parameter names are matched by the server as written, so their differing
                /// casing must be kept.
                /// </summary>
                public static string ProjectId => "projectId";
                public static string DocumentName => "DocumentName";
            }
        }

        #endregion

        #region Numbers

        public const int ConstantIntegerZero = 0;
        public const decimal ConstantDecimalZero = 0m;
        public const decimal ConstantDecimalOne = 1m;

        #endregion
    }
}
