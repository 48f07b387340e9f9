/*
 * Surge protection case described by nullable network type, line type and two protection flags,
 * with IsEquivalent comparing it against another case.
 */
using Newtonsoft.Json;

namespace DataLayer.Portable.Catalog
{
    public interface ISurgeProtection : IBaseDataObject, IGuidBasedObject
    {
        string Name { get; set; }
        PowerNetworkType? PowerNetworkType { get; set; }
        PowerLineType? PowerLineType { get; set; }
        bool? HasLightningProtectionSystem { get; set; }
        bool? HasSurgeProtectionUpstream { get; set; }
        bool IsEquivalent(ISurgeProtection surgeProtection);
    }
}
