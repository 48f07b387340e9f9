// Stand-in for Omu.ValueInjecter (not served here): InjectFrom copies same-named, same-typed properties by reflection.
using System.Linq;
using System.Reflection;

namespace Omu.ValueInjecter
{
    public static class ValueInjecterExtensions
    {
        /// <summary>
        /// Copies each public readable property of <paramref name="source"/> into the public settable
        /// property of <paramref name="target"/> that has the same name and type; returns the target.
        /// </summary>
        public static object InjectFrom(this object target, object source)
        {
            var targetProperties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                .ToList();

            foreach (var sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (sourceProperty.GetGetMethod() == null || sourceProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                var targetProperty = targetProperties.FirstOrDefault(property =>
                    property.Name == sourceProperty.Name && property.PropertyType == sourceProperty.PropertyType);
                targetProperty?.SetValue(target, sourceProperty.GetValue(source));
            }

            return target;
        }
    }
}
