/*
 * Contract resolver that renames JSON members of Project and ProjectHeader to the cloud format and
 * leaves all other types unchanged.
 */
using DataLayer.Portable.Installation;
using DataLayer.Storage.Installation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;

namespace DataLayer.Storage.Serialization
{
    public class CloudProjectContractResolver : DefaultContractResolver
    {
        public static readonly CloudProjectContractResolver Instance = new CloudProjectContractResolver();

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = base.CreateProperties(type, memberSerialization);

            // Each property is tested once, so Guid and id trade names instead of both ending up
            // as one name. The comparisons are case-sensitive, so id and Id are separate members.
            if (type == typeof(Project) || type == typeof(ProjectHeader))
            {
                foreach (var property in properties)
                {
                    if (property.PropertyName.Equals("Guid"))
                    {
                        property.PropertyName = "id";
                    }
                    else if (property.PropertyName.Equals("id"))
                    {
                        property.PropertyName = "Guid";
                    }
                    else if (property.PropertyName == "Id")
                    {
                        property.PropertyName = "OriginalIdentifier";
                    }
                    else if (property.PropertyName == "OriginalIdentifier")
                    {
                        // The existing OriginalIdentifier member is dropped because Id now takes
                        // that JSON name, which would otherwise appear twice.
                        property.Ignored = true;
                    }
                    else if (property.PropertyName == "DataTwoLetterISOLanguageName")
                    {
                        property.PropertyName = "DataTwoLetterISOLanguageCode";
                    }
                }
            }

            return properties;
        }
    }
}
