/*
 * Turns an enum type into an ordered list of its members, each paired with its
 * EnumSelectorOptionAttribute, for the selector controls and the selection factory. Every public
 * static field of the enum is read by reflection and given its attribute or a fallback. The list
 * is then sorted by Order and can drop Removed members before each name is parsed back into a
 * value. A single stored string can also be turned into one member with its attribute.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DorbeLor.Core.CustomProperties.EnumSelector
{
    public static class EnumHelper
    {

        /// <summary>
        /// T must be an enum; any other struct gives null rather than an empty collection.
        /// </summary>
        public static SelectedEnumCollection<T> GetEnumCollectionFromEnum<T>(bool excludeRemovedEnums) where T : struct
        {
            if (typeof(T).IsEnum)
            {
                var enumCollection = new SelectedEnumCollection<T>();
                var enums = GetDictionaryOfEnumAndAttribute<T>();

                // OrderBy is stable, so members with equal Order keep the order reflection
                // returned them in. A member with no attribute gets int.MaxValue and sorts last,
                // while an attribute that sets no Order has 0 and sorts first.
                enums = enums.OrderBy(x => x.Value.Order);

                if (excludeRemovedEnums)
                {
                    enums = enums.Where(x => !x.Value.Removed);
                }

                foreach (var member in enums)
                {
                    enumCollection.Add(new SelectedEnum<T>
                    {
                        Attributes = member.Value,
                        Value = (T)System.Enum.Parse(typeof(T), member.Key)
                    });
                }

                return enumCollection;
            }

            return null;
        }

        private static IEnumerable<KeyValuePair<string, EnumSelectorOptionAttribute>> GetDictionaryOfEnumAndAttribute<T>()
        {
            var type = typeof(T);
            var attributesByName = new Dictionary<string, EnumSelectorOptionAttribute>();

            var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);

            foreach (var field in fields)
            {
                var attribute = GetAttributeFromField(field);
                attributesByName.Add(field.Name, attribute);
            }

            return attributesByName;
        }

        private static EnumSelectorOptionAttribute GetAttributeFromEnum<T>(T resultEnum)
        {
            var field = resultEnum.GetType().GetField(resultEnum.ToString());

            return GetAttributeFromField(field);
        }

        private static EnumSelectorOptionAttribute GetAttributeFromField(FieldInfo field)
        {
            var attribute = new EnumSelectorOptionAttribute
                                {
                                    DisplayName = field.Name,
                                    Order = int.MaxValue
                                };

            var objAttributeCollection = field.GetCustomAttributes(typeof (EnumSelectorOptionAttribute), false);
            foreach (EnumSelectorOptionAttribute item in objAttributeCollection)
            {
                if (item != null)
                {
                    // Only the first attribute found is used, and it replaces the fallback whole,
                    // so an attribute that sets no DisplayName leaves DisplayName null instead of
                    // the field name.
                    attribute = item;
                    break;
                }
            }

            return attribute;
        }

        internal static SelectedEnum<T> GetSelectedEnumFromString<T>(string str) where T : struct
        {
            T enumResult;

            if (System.Enum.TryParse<T>(str, out enumResult))
            {
                return new SelectedEnum<T>()
                           {
                               Value = enumResult,
                               Attributes = GetAttributeFromEnum(enumResult)
                           };
            }

            return null;
        }
    }
}
