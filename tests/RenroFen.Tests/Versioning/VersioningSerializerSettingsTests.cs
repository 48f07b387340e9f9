/*
 * Checks the shared JSON settings for versioning data in both directions. When writing, the 0.0
 * CurrentVersion and null properties are left out, property names come out in camel case, and the
 * enum is written as a number. When reading a response whose validity carries only a state,
 * CurrentVersion is filled back as 0.0, DataValidity stays null and the response reports no
 * errors.
 */
using System;
using System.Linq;
using Com.Braroren.VersioningLibrary;
using Com.Braroren.VersioningLibrary.DataTransfer;
using Newtonsoft.Json;
using Xunit;

namespace RenroFen.Tests.Versioning
{
    public class VersioningSerializerSettingsTests
    {
        [Fact]
        public void DefaultVersionsAndNullsAreLeftOutOnWriteAndFilledBackOnRead()
        {
            var validity = new ApplicationValidity { ValidityState = ValidityState.Obsolete, CurrentVersion = new Version(0, 0), NewVersion = new Version(2, 1) };

            var json = JsonConvert.SerializeObject(validity, VersioningSerializerSettings.Instance);

            Assert.Equal("{\"validityState\":2,\"newVersion\":\"2.1\"}", json);

            var response = JsonConvert.DeserializeObject<ApplicationVersioningResponse>(
                "{\"data\":[{\"applicationValidity\":{\"validityState\":3}}]}", VersioningSerializerSettings.Instance);
            var versioning = response.Data.Single();

            Assert.Equal(new Version(0, 0), versioning.ApplicationValidity.CurrentVersion);
            Assert.Equal(ValidityState.Supported, versioning.ApplicationValidity.ValidityState);
            Assert.Null(versioning.DataValidity);
            Assert.False(response.HasErrors);
        }
    }
}
