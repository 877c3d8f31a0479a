/*
 * Maps enum members to lookup strings and back, using a member's Identifier attribute text if it
 * has one and otherwise its declared name. Parsing goes through a per-type dictionary that is
 * built by reflection on first use and kept in a static cache. Its keys are lower-cased, so every
 * parse and validate call matches without regard to case. The parse variants differ only in how a
 * miss is reported: an exception, a fallback value, or false with default(T). GetIdentifier goes
 * the other way through GetAttribute.
 */
using System;
using System.Collections.Generic;

public static class EnumExtensions
{
    /// <summary>
    /// Reads only attributes declared on the member itself (inherit is false) and returns the first
    /// one of type T, or null when there is none.
    /// </summary>
    public static T GetAttribute<T>(this Enum value) where T : Attribute
    {
        var type = value.GetType();
        var memberInfo = type.GetMember(value.ToString());

        // GetMember gives an empty array, not null, for a value that is no single named member.
        if (memberInfo.Length > 0)
        {
            var attributes = memberInfo[0].GetCustomAttributes(typeof(T), false);

            if (attributes.GetLength(0) > 0)
            {
                return (T)attributes[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Maps each enum type to its lower-cased lookup keys; a type's entry is filled once and is not
    /// changed afterwards.
    /// </summary>
    private static Dictionary<Type, Dictionary<string, Enum>> typeIdentifiers = new Dictionary<Type, Dictionary<string, Enum>>();

    private static Dictionary<string, Enum> GetOrAddTypeIdentifierDictionary(Type type)
    {
        Dictionary<string, Enum> enumDictionary;
        // Builds the dictionary only on a cache miss; later calls for the same type return the
        // stored instance.
        if (!typeIdentifiers.TryGetValue(type, out enumDictionary))
        {
            enumDictionary = new Dictionary<string, Enum>();
            // The loop indexes these members by position and casts each one to FieldInfo, so it
            // relies on them being the enum's value fields.
            var typeMemberInfo = type.GetMembers(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

            var enumValues = Enum.GetValues(type);
            for (int i = 0; i < enumValues.GetLength(0); i++)
            {
                // The value is read from its own member: GetValues is sorted by value, not declared order.
                var enumValue = ((System.Reflection.FieldInfo)typeMemberInfo[i]).GetValue(null) as Enum;
                var attributes = typeMemberInfo[i].GetCustomAttributes(typeof(Identifier), false);
                Identifier identifier = null;
                if (attributes.Length > 0)
                {
                    identifier = attributes[0] as Identifier;
                }

                if (identifier != null)
                {
                    // Keys are lower-cased so that lookups ignore case; if two members end up with
                    // the same key, for example an identifier "a" beside a member named A, Add
                    // throws.
                    enumDictionary.Add(identifier.identifier.ToLower(), enumValue);
                }
                else
                {
                    enumDictionary.Add(enumValue.ToString().ToLower(), enumValue);
                }
            }
            typeIdentifiers.Add(type, enumDictionary);
        }

        return enumDictionary;
    }

    public static T ParseIdentifierEnum<T>(this string value) where T : struct, IConvertible
    {
        var t = typeof(T);
        // Rejects non-enum structs such as int, which the generic constraint alone still allows.
        if (!t.IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        var identifiers = GetOrAddTypeIdentifierDictionary(t);

        Enum enumValue;

        // Input is lower-cased to match the keys, so "FOO" and "foo" find the same member; a null
        // value throws here.
        if (identifiers.TryGetValue(value.ToLower(), out enumValue))
        {
            // The stored value is boxed as Enum, and Convert.ChangeType turns it back into T.
            return (T)Convert.ChangeType(enumValue, t);
        }

        throw new InvalidCastException(string.Format("Could not find enum value for string {0} of enum {1}", value, typeof(T)));

    }

    public static T ParseIdentifierEnum<T>(this string value, T defaultValue) where T : struct, IConvertible
    {
        var t = typeof(T);
        if (!t.IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        var identifiers = GetOrAddTypeIdentifierDictionary(t);

        Enum enumValue;

        if (identifiers.TryGetValue(value.ToLower(), out enumValue))
        {
            return (T)Convert.ChangeType(enumValue, t);
        }

        // A miss returns the caller's fallback instead of throwing, but a non-enum T still throws.
        return defaultValue;
    }

    public static bool TryParseIdentifierEnum<T>(this string value, out T enumValue) where T : struct, IConvertible
    {
        var t = typeof(T);
        if (!t.IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        var identifiers = GetOrAddTypeIdentifierDictionary(t);

        Enum parsedEnumValue;

        if (identifiers.TryGetValue(value.ToLower(), out parsedEnumValue))
        {
            enumValue = (T)Convert.ChangeType(parsedEnumValue, t);
            return true;
        }

        enumValue = default(T);
        return false;
    }

    public static bool ValidateIdentifierEnum<T>(this string value) where T : struct, IConvertible
    {
        var t = typeof(T);
        if (!t.IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        var identifiers = GetOrAddTypeIdentifierDictionary(t);

        // Reports membership only, using the same case-insensitive match as the parse methods.
        return identifiers.ContainsKey(value.ToLower());

    }

    public static void TryParseStringToIdentifierCollection<T>(this string raw, out T[] parsedArray) where T : struct, IConvertible
    {
        //Converts a string,string,string into an array of enum values [1, 2, 3]
        string[] parts;
        // Only spaces are trimmed, and a raw value made only of spaces gives an empty array.
        string parsedString = raw.Trim(' ');
        if (!string.IsNullOrEmpty(parsedString))
        {
            parts = parsedString.Split(',');
            parsedArray = new T[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                // Splitting "a, b" gives "a" and " b", and each part is trimmed before lookup; the
                // returned bool is ignored, so a part that matches nothing leaves default(T), the
                // zero value, in its slot.
                TryParseIdentifierEnum(parts[i].Trim(' '), out parsedArray[i]);
            }
        }
        else
        {
            parsedArray = new T[0];
        }
    }

    public static string GetIdentifier(this Enum typeItem)
    {
        var identifier = GetAttribute<Identifier>(typeItem);
        // Returns the attribute text in its declared case, not lower-cased; parsing it back still
        // works because lookups ignore case.
        return identifier != null ? identifier.identifier : typeItem.ToString();
    }
}
