/*
 * JSON serialization of the server and session data classes, honouring their [DataContract] /
 * [DataMember(Name = ...)] names ([Serializable] classes without a contract write all their
 * fields). Dictionaries are written as plain JSON objects.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

public static class SerializationUtils
{
	private static readonly DataContractJsonSerializerSettings Settings = new DataContractJsonSerializerSettings
	{
		UseSimpleDictionaryFormat = true
	};

	public static string Serialize<T>(T value)
	{
		DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), Settings);
		using (MemoryStream stream = new MemoryStream())
		{
			serializer.WriteObject(stream, value);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	public static T Deserialize<T>(string json)
	{
		DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), Settings);
		using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
		{
			return (T)serializer.ReadObject(stream);
		}
	}

	/// <summary>
	/// A string is sent as it is (it is already the body); anything else is serialized.
	/// </summary>
	public static string SerializeIfNotString<T>(T value)
	{
		string text = value as string;
		return text ?? Serialize(value);
	}
}
