/*
 * Maps enum members to string identifiers, taken from an Identifier attribute or else the member
 * name, and parses strings back into enum values. Parsing builds a lowercase-keyed dictionary once
 * per enum type and caches it in a static field, so lookups ignore case: "Red" and "RED" find the
 * same member. The parse variants differ only in what happens on a miss: throw, return a default,
 * or return false.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using JetBrains.Annotations;

namespace IdentifierExtensions
{
	/// <summary>
	/// Placed on enum members; its string is returned by GetIdentifier and used as a parse key.
	/// </summary>
	public class Identifier : Attribute
	{
		[PublicAPI]
		public readonly string identifier;
		[PublicAPI]
		public Identifier(string identifier)
		{
			this.identifier = identifier;
		}
	}

	public static class EnumExtensions
	{
		/// <summary>
		/// One identifier dictionary per enum type, built on the first parse of that type and never
		/// rebuilt.
		/// </summary>
		private static Dictionary<Type, Dictionary<string, Enum>> typeIdentifiers = new Dictionary<Type, Dictionary<string, Enum>>();

		/// <summary>
		/// Looks up the member named by value.ToString() and returns its first attribute of type T,
		/// or null when none is declared.
		/// </summary>
		public static T GetAttribute<T>(this Enum value) where T : Attribute
		{
			Type type = value.GetType();
			var info = type.GetMember(value.ToString());
			// GetMember gives an empty array, not null, for a value that is no single named member.
			if (info.Length > 0)
			{
				object[] customAttributes = info[0].GetCustomAttributes(typeof(T), inherit: false);
				if (customAttributes.GetLength(0) > 0)
				{
					return (T)customAttributes[0];
				}
			}

			return null;
		}

		private static Dictionary<string, Enum> GetOrAddTypeIdentifierDictionary(Type type)
		{
			if (!typeIdentifiers.TryGetValue(type, out var dictionary))
			{
				dictionary = new Dictionary<string, Enum>();
				var members = type.GetMembers(BindingFlags.Public | BindingFlags.Static);
				Array values = Enum.GetValues(type);
				for (int i = 0; i < values.GetLength(0); i++)
				{
					// The value is read from its own member: GetValues is sorted by value, not declared order.
					Enum enumValue = ((FieldInfo)members[i]).GetValue(null) as Enum;
					object[] customAttributes = members[i].GetCustomAttributes(typeof(Identifier), inherit: false);
					Identifier identifier = null;
					if (customAttributes.Length > 0)
					{
						identifier = (Identifier)customAttributes[0];
					}

					if (identifier != null)
					{
						// Keys are lowercased, so two members whose identifiers differ only in
						// case, or that match another member's name, collide and Add throws.
						dictionary.Add(identifier.identifier.ToLower(), enumValue);
					}
					else
					{
						dictionary.Add(enumValue.ToString().ToLower(), enumValue);
					}
				}

				typeIdentifiers.Add(type, dictionary);
			}

			return dictionary;
		}

		/// <summary>
		/// Throws ArgumentException for a non-enum T and InvalidCastException when no key matches
		/// the lowercased value.
		/// </summary>
		public static T ParseIdentifierEnum<T>(this string value) where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}

			Type type = typeof(T);
			Dictionary<string, Enum> identifiers = GetOrAddTypeIdentifierDictionary(type);
			if (identifiers.TryGetValue(value.ToLower(), out var match))
			{
				// match is already a boxed T, so ChangeType returns it unchanged.
				return (T)Convert.ChangeType(match, type);
			}

			throw new InvalidCastException(string.Format("Could not find enum value for string {0} of enum {1}", value,
				typeof(T)));
		}

		public static T ParseIdentifierEnum<T>(this string value, T defaultValue) where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}

			Type type = typeof(T);
			Dictionary<string, Enum> identifiers = GetOrAddTypeIdentifierDictionary(type);
			if (identifiers.TryGetValue(value.ToLower(), out var match))
			{
				return (T)Convert.ChangeType(match, type);
			}

			return defaultValue;
		}

		public static bool TryParseIdentifierEnum<T>(this string value, out T enumValue) where T : struct, IConvertible
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}

			Type type = typeof(T);
			Dictionary<string, Enum> identifiers = GetOrAddTypeIdentifierDictionary(type);
			if (identifiers.TryGetValue(value.ToLower(), out var match))
			{
				enumValue = (T)Convert.ChangeType(match, type);
				return true;
			}

			enumValue = default(T);
			return false;
		}

		/// <summary>
		/// Each comma-separated part is trimmed of spaces and parsed; a part that matches nothing
		/// leaves default(T) in its slot, so "a, ,b" yields three elements. Blank input yields an
		/// empty array.
		/// </summary>
		public static void TryParseStringToIdentifierCollection<T>(this string raw, out T[] parsedArray)
			where T : struct, IConvertible
		{
			string[] parts;
			string trimmed = raw.Trim(' ');
			if (!string.IsNullOrEmpty(trimmed))
			{
				parts = trimmed.Split(',');
				parsedArray = new T[parts.Length];
				for (int i = 0; i < parts.Length; i++)
				{
					TryParseIdentifierEnum(parts[i].Trim(' '), out parsedArray[i]);
				}
			}
			else
			{
				parsedArray = new T[0];
			}
		}
		/// <summary>
		/// Works in the opposite direction from parsing and does no lowercasing: it returns the
		/// attribute string as written, or else the value's ToString.
		/// </summary>
		public static string GetIdentifier(this Enum typeItem)
		{
			Identifier attribute = typeItem.GetAttribute<Identifier>();
			return attribute != null ? attribute.identifier : typeItem.ToString();
		}
	}
}
