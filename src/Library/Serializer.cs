using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace Mana.Library
{
	/// <summary>
	/// Turns the small objects that a battle sends to the opponent or keeps in its record (target
	/// infos, card id lists, joined users and their collection) into text and back. Properties with
	/// a private setter (JoinedUser, Rate, Ranking) travel too, and a dictionary by its entries.
	/// </summary>
	public static class Serializer
	{
		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
		{
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { _SetPrivateSetters } },
		};

		/// <summary>
		/// A property whose setter is not public is set through it all the same.
		/// </summary>
		private static void _SetPrivateSetters(JsonTypeInfo typeInfo)
		{
			if (typeInfo.Kind != JsonTypeInfoKind.Object)
			{
				return;
			}
			foreach (JsonPropertyInfo property in typeInfo.Properties)
			{
				if (property.Set != null)
				{
					continue;
				}
				PropertyInfo info = typeInfo.Type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				MethodInfo setter = info != null ? info.GetSetMethod(true) : null;
				if (setter != null)
				{
					property.Set = (target, value) => setter.Invoke(target, new[] { value });
				}
			}
		}

		public static string Serialize<T>(T target)
		{
			return JsonSerializer.Serialize(target, s_options);
		}

		public static T Deserialize<T>(string text)
		{
			return JsonSerializer.Deserialize<T>(text, s_options);
		}
	}
}
