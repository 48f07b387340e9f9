/*
 * Builds Json.NET settings that share one base configuration, optionally adds a contract resolver
 * and converters, and can copy that configuration onto an existing settings object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Diagnostics;

namespace DataLayer.Storage.Serialization
{
    public static class JsonSerializerSettingsFactory
    {
        public static JsonSerializerSettings Create()
        {
            // No type names are written or read, members that loop back to an object already being
            // written are skipped, and null members are left out.
            return new JsonSerializerSettings
            {
                Error = JsonErrorEventHandler,
                TypeNameHandling = TypeNameHandling.None,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                NullValueHandling = NullValueHandling.Ignore,
            };
        }

        public static JsonSerializerSettings Create(
            IContractResolver contractResolver,
            IEnumerable<JsonConverter> converters)
        {
            // Converters are added after the base settings, in the order given.
            var settings = Create();

            settings.ContractResolver = contractResolver;

            foreach (var converter in converters)
            {
                settings.Converters.Add(converter);
            }

            return settings;
        }

        public static JsonSerializerSettings Create(
            IContractResolver contractResolver,
            JsonConverter converter)
        {
            return Create(contractResolver, new[] { converter });
        }

        public static JsonSerializerSettings Create(
            JsonConverter converter)
        {
            var settings = Create();
            settings.Converters.Add(converter);
            return settings;
        }

        public static void Define(
            JsonSerializerSettings settings,
            IContractResolver contractResolver,
            IEnumerable<JsonConverter> converters)
        {
            // Copies the resolver, converter list, error handler, loop handling and type-name
            // handling onto the given settings. NullValueHandling is not copied, so the target
            // keeps its own value.
            var staticSettings = Create(contractResolver, converters);

            settings.ContractResolver = staticSettings.ContractResolver;
            settings.Converters = staticSettings.Converters;
            settings.Error = staticSettings.Error;
            settings.ReferenceLoopHandling = staticSettings.ReferenceLoopHandling;
            settings.TypeNameHandling = staticSettings.TypeNameHandling;
        }

        /// <summary>
        /// Breaks into an attached debugger on any serialization error. It does not mark the error
        /// handled, so Json.NET still throws.
        /// </summary>
        private static void JsonErrorEventHandler(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
    }
}
