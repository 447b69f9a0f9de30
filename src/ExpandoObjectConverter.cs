/*
 * Reads JSON into dynamic object graphs: objects become ExpandoObject instances, arrays become
 * List<object>, and primitive tokens come back as the reader's value. ReadValue dispatches on the
 * current token and recurses through ReadObject and ReadList, which consume tokens up to their
 * closing token and skip comments. CanWrite returns false and Write does nothing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;

internal sealed class ExpandoObjectConverter : ValueConverter {
	public override void Write(JsonOutput writer, object value, JsonSerializerContext serializer) {
	}
	public override object Read(JsonInput reader, Type objectType, object existingValue, JsonSerializerContext serializer) {
		return ReadValue(reader);
	}
	private object ReadValue(JsonInput reader) {
		// If no content token can be reached, the input has ended, and the error is created with
		// the reader's location.
		if (!reader.MoveToContent()) throw LocatedException.Create(reader, StringResolver.GetString(-1079690905));
		switch (reader.GetTokenType()) {
            case JsonToken.StartObject:
                return ReadObject(reader);
            case JsonToken.StartArray:
                return ReadList(reader);
        }
		if (JsonTokenHelper.IsPrimitiveToken(reader.GetTokenType())) return reader.GetValue();
		throw LocatedException.Create(reader, MessageBuilder.FormatWith(StringResolver.GetString(-1079690986), CultureInfo.InvariantCulture, reader.GetTokenType()));
	}
	private object ReadList(JsonInput reader) {
		IList<object> list = new List<object>();
		while (reader.Read()) {
			switch (reader.GetTokenType()) {
				case JsonToken.Comment: continue;
				case JsonToken.EndArray: return list;
				default: {
					var value = ReadValue(reader);
					list.Add(value);
					break;
                }
			}
		}
		throw LocatedException.Create(reader, StringResolver.GetString(-1079690905));
	}
	private object ReadObject(JsonInput reader) {
		// Held through its dictionary interface so members can be set by name; a repeated property
		// name overwrites the earlier value, and token types without a case are passed over.
		IDictionary<string, object> expando = new ExpandoObject();
		while (reader.Read()) {
			switch (reader.GetTokenType()) {
				case JsonToken.PropertyName: {
					var propertyName = reader.GetValue().ToString();
					// The reader is moved onto the value token first, because ReadValue works from
					// the current token.
					if (!reader.Read()) throw LocatedException.Create(reader, StringResolver.GetString(-1079690905));
					var value = ReadValue(reader);
					expando[propertyName] = value;
					break;
				}
				case JsonToken.Comment: continue;
				case JsonToken.EndObject: return expando;
			}
		}
		throw LocatedException.Create(reader, StringResolver.GetString(-1079690905));
	}
	public override bool CanConvert(Type objectType) {
		return objectType == typeof(ExpandoObject);
	}
	public override bool CanWrite() {
		return false;
	}
}
