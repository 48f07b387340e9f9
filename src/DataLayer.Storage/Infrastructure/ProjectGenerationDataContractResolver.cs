/*
 * Json.NET contract resolver that puts the WiringAccessoriesItem property back into serialization
 * for a fixed set of wiring-accessory types. Every other type keeps the contract the default
 * resolver builds. The shared Instance lets its contract cache be reused.
 */
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;

namespace DataLayer.Storage.Infrastructure
{
    public class ProjectGenerationDataContractResolver : DefaultContractResolver
    {
        public static readonly ProjectGenerationDataContractResolver Instance = new ProjectGenerationDataContractResolver();

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = base.CreateProperties(type, memberSerialization);

            // The match is on the exact type, so a subclass not listed here keeps the property
            // ignored. The socket type listed is the Portable class, not the Storage one of the
            // same name.
            if (type == typeof(WiringAccessoriesItemBase)
                || type == typeof(SpecializedCircuitWiringAccessoriesItem)
                || type == typeof(HeatingWiringAccessoriesItem)
                || type == typeof(LightingAreaWiringAccessoriesItem)
                || type == typeof(WiringAccessoriesItemGroup)
                || type == typeof(Portable.Installation.WiringAccessoriesItems.SocketWiringAccessoriesItem))
            {
                foreach (var property in properties)
                {
                    if (property.PropertyName.Equals(nameof(ISocketWiringAccessoriesItem.WiringAccessoriesItem)))
                    {
                        // Setting Ignored to false overrides an ignore the base resolver set, so
                        // the property is both written and read.
                        property.Ignored = false;
                    }
                }
            }

            return properties;
        }
    }
}
