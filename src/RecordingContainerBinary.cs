/*
 * Holds a recording of pose samples, checkpoints, a character id and a ride id, and converts it to
 * and from bytes with BinaryFormatter. ToByteArray serializes the whole container. ToObject
 * deserializes through RecordingBinder, which rejects any type outside an allowed set. It then
 * fills in defaults: an empty checkpoint array and, when samples exist, a recordingArray copied
 * from the recording list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
[SerializeField]
public class RecordingContainerBinary
{
	private sealed class RecordingBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Throwing here aborts the whole Deserialize call rather than skipping the entry.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
			{
				throw new SerializationException("Unexpected type in recording: " + typeName);
			}
			return type;
		}

		private static bool IsAllowed(Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			if (type.IsGenericType)
			{
				if (type.GetGenericTypeDefinition() != typeof(List<>))
				{
					return false;
				}
				return IsAllowed(type.GetGenericArguments()[0]);
			}
			// Allowed types are primitives, strings, types from this assembly, and arrays or
			// List<T> of those, checked recursively. Any other generic type, such as a Dictionary,
			// is refused.
			return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(RecordingContainerBinary).Assembly;
		}
	}

	public List<RecordObjectBinary> recording = new List<RecordObjectBinary>();

	public RecordObjectBinary[] recordingArray;

	public CheckpointObject[] checkpointArray;

	public string characterId;

	public string rideId;

	public static byte[] ToByteArray(RecordingContainerBinary container)
	{
		if (container == null)
		{
			return null;
		}
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream();
		binaryFormatter.Serialize(memoryStream, container);
		return memoryStream.ToArray();
	}

	public static RecordingContainerBinary ToObject(byte[] arrBytes)
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		binaryFormatter.Binder = new RecordingBinder();
		memoryStream.Write(arrBytes, 0, arrBytes.Length);
		memoryStream.Seek(0L, SeekOrigin.Begin);
		RecordingContainerBinary container = binaryFormatter.Deserialize(memoryStream) as RecordingContainerBinary;
		if (container.checkpointArray == null)
		{
			container.checkpointArray = new CheckpointObject[0];
		}
		// With no samples, recordingArray keeps whatever value was deserialized, which may be
		// null.
		if (container.recording.Count > 0)
		{
			container.recordingArray = new RecordObjectBinary[container.recording.Count];
			for (int i = 0; i < container.recording.Count; i++)
			{
				container.recordingArray[i] = container.recording[i];
			}
		}
		return container;
	}
}
