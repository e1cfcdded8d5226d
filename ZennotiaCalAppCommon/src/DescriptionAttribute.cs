/*
 * Reads the short and long descriptive text attached to enum values and picks which one to show.
 * DescriptionAttribute only holds the two strings. EnumDescription reflects on an enum value's
 * field to find that attribute, and keeps what it finds in a static dictionary shared by every
 * instance and every enum type. GetDescription and GetShortDescription read through that cache.
 * They fall back to the value's own name whenever the text they need is missing or empty.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// Inside this namespace the name resolves to this class, not the System.ComponentModel one,
    /// because types in the enclosing namespace are found before types brought in by using
    /// directives. At most one may be placed on a member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    public class DescriptionAttribute : Attribute
    {
        private string longDescription;
        private string shortDescription;

        /// <summary>
        /// The long description. This is what will be returned from EnumDescription via GetDescription(),
        /// when it exists. If it does not exist, the shortDescription will be returned.
        /// </summary>
        public string LongDescription
        {
            get { return longDescription; }
            set { longDescription = value; }
        }

        /// <summary>
        /// The short description. When no long description exists, the short description will be returned from
        /// GetDescription. When this value exists, however, and the long one exists, this value will only be
        /// returned from GetShortDescription().
        /// </summary>
        public string ShortDescription
        {
            get { return shortDescription; }
            set { shortDescription = value; }
        }

        public DescriptionAttribute()
        {
        }

        public DescriptionAttribute(string shortDescription)
        {
            this.shortDescription = shortDescription;
        }

        public DescriptionAttribute(string shortDescription, string longDescription)
        {
            this.shortDescription = shortDescription;
            this.longDescription = longDescription;
        }

        /// <summary>
        /// Used for display only. The description lookups below read the properties, not this text.
        /// </summary>
        public override string ToString()
        {
            return "Short Description: \t" + shortDescription + "\nLong Description: \t" + longDescription;
        }
    }

    /// <summary>
    /// Class used for getting attribute information from enumerated types.
    /// </summary>
    public class EnumDescription
    {
        /// <summary>
        /// Always an enum type, because the constructor rejects anything else.
        /// </summary>
        private Type enumType;

        /// <summary>
        /// Constructor: sets the type of enum this object describes.
        /// </summary>
        /// <param name="enumType">The type of enum that this object describes.</param>
        public EnumDescription(Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Input must be enum type.", "enumType");
            }

            this.enumType = enumType;
        }
        /// <summary>
        /// Get the description for an enum value by the name of the value as defined in the enum.
        /// </summary>
        /// <param name="valueName">The name of the enumerated value.</param>
        public DescriptionAttribute GetDescription(string valueName)
        {
            // Enum.Parse is case-sensitive here and also accepts a numeric string. For example,
            // "2" on an enum with no member of value 2 gives a value whose ToString is "2". No
            // field has that name, so the result is null.
            return GetDescriptionAttribute((Enum)Enum.Parse(enumType, valueName));
        }

        /// <summary>
        /// Get all enumeration value descriptions in the enum.
        /// </summary>
        /// <returns>List of all enumeration descriptions in the enum.</returns>
        public List<DescriptionAttribute> GetDescriptions()
        {
            List<DescriptionAttribute> result = new List<DescriptionAttribute>();

            // Values without an attribute are skipped, so positions in the result do not line up
            // with positions in Enum.GetValues.
            foreach (object eValue in Enum.GetValues(enumType))
            {
                DescriptionAttribute desc = GetDescriptionAttribute((Enum)eValue);
                if (desc != null)
                {
                    result.Add(desc);
                }
            }

            return result;
        }

        /// <summary>
        /// Cache for speeding up calls.
        /// </summary>
        static ConcurrentDictionary<Enum, DescriptionAttribute> cache = new ConcurrentDictionary<Enum, DescriptionAttribute>();

        /// <summary>
        /// Get the DescriptionAttribute for an enum value.
        /// </summary>
        /// <param name="value">The enum to get the description attribute for.</param>
        /// <returns>The description attribute for the specified enum, or null if it doesn't exist.</returns>
        public static DescriptionAttribute GetDescriptionAttribute(Enum value)
        {
            // Values with no attribute are never added, so each lookup for them repeats the
            // reflection below.
            if (cache.ContainsKey(value))
            {
                return cache[value];
            }
            else
            {
                lock (typeof(EnumDescription))
                {
                    // Checked again under the lock, because another caller may have added the
                    // value between the first check and taking the lock.
                    if (cache.ContainsKey(value))
                    {
                        return cache[value];
                    }
                    else
                    {
                        // The field is found by the value's name. A combined flags value such as
                        // "A, B", or a number with no named member, matches no field, and null is
                        // returned.
                        System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
                        if (fi != null)
                        {
                            DescriptionAttribute[] attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), true)
                                as DescriptionAttribute[];
                            if (attributes.Length > 0)
                            {
                                // Only the first matching attribute is cached and returned.
                                cache.TryAdd(value, attributes[0]);
                                return attributes[0];
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines if an enum value has a description.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns>True or false.</returns>
        public static bool HasDescription(Enum value)
        {
            return GetDescriptionAttribute(value) != null;
        }

        /// <summary>
        /// Get the description attribute for an enumeration, if it exists.
        /// Otherwise returns the ToString() value for the enumeration.
        /// </summary>
        /// <param name="value">The enumeration to get the description for.</param>
        /// <returns>The descriptive string if it exists, otherwise the string form of the enum value.</returns>
        public static string GetDescription(Enum value)
        {
            // Fallback order: no attribute gives the name, both texts empty gives the name, an
            // empty long text gives the short one, otherwise the long one. For example, ("Hz",
            // "Hertz") gives "Hertz", and ("Hz") alone gives "Hz".
            DescriptionAttribute desc = GetDescriptionAttribute(value);
            if (desc == null)
            {
                return value.ToString();
            }

            if (string.IsNullOrEmpty(desc.LongDescription) && string.IsNullOrEmpty(desc.ShortDescription))
            {
                return value.ToString();
            }

            if (string.IsNullOrEmpty(desc.LongDescription))
            {
                return desc.ShortDescription;
            }

            return desc.LongDescription;
        }

        /// <summary>
        /// Gets the short description for the enumeration, as opposed to the greater long description.
        /// </summary>
        /// <param name="value">The enumeration to get the short description for.</param>
        /// <returns>The short description if it exists, otherwise the string form of the enumeration.</returns>
        public static string GetShortDescription(Enum value)
        {
            // The long text is never used here. An attribute that only has a long text yields the
            // value's name.
            DescriptionAttribute desc = GetDescriptionAttribute(value);
            if (desc == null)
            {
                return value.ToString();
            }

            if (string.IsNullOrEmpty(desc.ShortDescription))
            {
                return value.ToString();
            }

            return desc.ShortDescription;
        }
    }
}
