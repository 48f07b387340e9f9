/*
 * Loads key/value settings from the SQLite Parameter table once and exposes them as typed
 * properties. Each property reads through GetParameterValue, which prefers the loaded row and
 * falls back to a built-in default. Reads therefore work before InitializeAsync and when a row is
 * missing.
 */
using DataLayer.Portable;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Infrastructure;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage
{
    public class ParameterRepository : ISqliteRepository, IParameterRepository
    {
        private Dictionary<string, Parameter> _parameters;

        public string LegalMentionsLink { get { return GetParameterValue("LegalMentionsLink"); } }
        public string DataPrivacyLink { get { return GetParameterValue("DataPrivacyLink"); } }
        public string CreateAccountLink { get { return GetParameterValue("CreateAccountLink"); } }
        public string ForgotPasswordLink { get { return GetParameterValue("ForgotPasswordLink"); } }
        public string DataStructureVersion { get { return GetParameterValue("DataStructureVersion"); } }
        public string TwoLetterISOLanguageName { get { return GetParameterValue("TwoLetterISOLanguageName"); } }
        public string TwoLetterISOCountryCode { get { return GetParameterValue("TwoLetterISOCountryCode"); } }
        /// <summary>
        /// Built from the two stored codes on each read. With no rows, both codes are empty
        /// strings.
        /// </summary>
        public ApplicationCultureInfo DataCultureInfo { get { return ApplicationCultureInfo.Create(TwoLetterISOLanguageName, TwoLetterISOCountryCode); } }
        public string DataTimestamp { get { return GetParameterValue("DataTimestamp"); } }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Creates the table if it is absent, so the query below also works on a new database.
            await connection.CreateTableAsync<Parameter>();

            var items = await connection.Table<Parameter>().ToListAsync();
            // Keyed by Key with the default case-sensitive comparer. Two rows with the same Key
            // make ToDictionary throw, and the previous dictionary stays in place.
            _parameters = items.ToDictionary(parameter => parameter.Key);
        }

        private string GetParameterValue(string name)
        {
            if (_parameters != null && _parameters.TryGetValue(name, out var parameter))
            {
                return parameter.Value;
            }

            // Every property above has a default here, so this lookup only throws for a name
            // missing from the table below.
            return _defaultParameters[name];
        }

        private readonly Dictionary<string, string> _defaultParameters = new Dictionary<string, string>
        {
            { "LegalMentionsLink", "https://www.vendor.example/mentions-legales/38831.htm" },
            { "DataPrivacyLink", "https://www.vendor.example/app-privacy-notice" },
            { "CreateAccountLink", "https://www.vendor.example/creation-compte/38751.htm" },
            { "ForgotPasswordLink", "https://www.vendor.example/mot-de-passe/38752.htm" },
            { "DataStructureVersion", string.Empty },
            { "TwoLetterISOLanguageName", string.Empty },
            { "TwoLetterISOCountryCode", string.Empty },
            { "DataTimestamp", string.Empty }
        };
    }
}
