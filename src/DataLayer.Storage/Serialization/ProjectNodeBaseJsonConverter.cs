/*
 * Reads a ProjectNodeBase by choosing the concrete node class from its ProjectNodeType field and
 * then filling that instance from the same JSON.
 */
using DataLayer.Portable.Installation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DataLayer.Storage.Serialization
{
    public class ProjectNodeBaseJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts every type. ProjectJsonConverter calls it only for ProjectNodeBase, but if
            // it were added directly to a settings converter list it would claim all types.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Loading into a JObject lets the discriminator be read first and the object then be
            // populated from a second reader over the same data.
            var jObject = JObject.Load(reader);
            var target = Create(jObject);
            serializer.Populate(jObject.CreateReader(), target);

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        private ProjectNodeBase Create(JObject jObject)
        {
            // The ProjectNodeType member is required, because the indexer returns null when it is
            // absent. Values not handled by the switch make Create return null.
            var projectNodeType = jObject[nameof(ProjectNodeBase.ProjectNodeType)].ToObject<ProjectNodeType>();

            switch (projectNodeType)
            {
                case ProjectNodeType.Root:
                    return new ProjectRootNode();

                case ProjectNodeType.Folder:
                    return new ProjectFolderNode();

                case ProjectNodeType.BuildingUnit:
                    return new ProjectBuildingUnitNode();

                case ProjectNodeType.DistributionBoard:
                    return new ProjectDistributionBoardNode();

                case ProjectNodeType.Room:
                    return new ProjectRoomNode();
            }

            return null;
        }
    }
}
