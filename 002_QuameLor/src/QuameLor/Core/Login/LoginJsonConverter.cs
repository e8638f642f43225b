/*
 * Lets Json.NET store any of the handled AppLogin subtypes and restore it as the same concrete
 * class by tagging each object with its runtime class name. WriteJson serializes the object and
 * inserts that name as the first property; ReadJson reads the property back and deserializes into
 * the matching type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuameLor.Core.Login;

public class LoginJsonConverter : JsonConverter
{
	private const string ClassPropertyName = "clazz";

	public override bool CanConvert(Type objectType)
	{
		return typeof(AppLogin).IsAssignableFrom(objectType);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		JObject jObject = JObject.Load(reader);
		JToken classToken = jObject[CertificateFilters.StringTable.Get(223523)];
		// A missing tag falls back to StringHolder.Text, which then goes through the same name
		// checks.
		string text = classToken == null ? CertificateFilters.StringHolder.Text : classToken.Value<string>();
		// For example, an AppLoginSofa written by WriteJson carries the name AppLoginSofa and is
		// read back through ToObject<AppLoginSofa>; only these five names are recognized.
		if (CertificateFilters.StringEqualityCheck.IsEqual(text, typeof(AppLogin602).Name))
		{
			return jObject.ToObject<AppLogin602>(serializer);
		}
		if (CertificateFilters.StringEqualityCheck.IsEqual(text, typeof(AppLoginCompany).Name))
		{
			return jObject.ToObject<AppLoginCompany>(serializer);
		}
		if (CertificateFilters.StringEqualityCheck.IsEqual(text, typeof(AppLoginOther).Name))
		{
			return jObject.ToObject<AppLoginOther>(serializer);
		}
		if (CertificateFilters.StringEqualityCheck.IsEqual(text, typeof(AppLoginSofa).Name))
		{
			return jObject.ToObject<AppLoginSofa>(serializer);
		}
		if (CertificateFilters.StringEqualityCheck.IsEqual(text, typeof(AppLoginMSEntra).Name))
		{
			return jObject.ToObject<AppLoginMSEntra>(serializer);
		}
		// Any other name, including a fallback that matches none of the five, throws with that
		// name in the message.
		throw new JsonSerializationException(CertificateFilters.StringConcatenator2.ConcatStrings(CertificateFilters.StringTable.Get(223534), text, CertificateFilters.StringTable.Get(3243)));
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		JObject jObject = JObject.FromObject(value, serializer);
		string name = CertificateFilters.AppLoginCast.CastToAppLogin(value).GetType().Name;
		jObject.AddFirst(new JProperty(CertificateFilters.StringTable.Get(223523), name));
        jObject.WriteTo(writer, Array.Empty<JsonConverter>());
	}
}
