using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


[Serializable]
public class SaveData {

	// Restricts what the save file may contain to plain data types
	sealed class SaveDataBinder : SerializationBinder {
		/// <summary>
		/// Every type named in the stream must pass this check, or loading fails with a
		/// SerializationException.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName) {
			if (typeName == typeof(SaveData).FullName) {
				return typeof(SaveData);
			}

			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type != null && IsAllowed(type)) {
				return type;
			}

			throw new SerializationException("Type not allowed in save data: " + typeName);
		}

		static bool IsAllowed(Type type) {
			if (type == typeof(SaveData) || type == typeof(Hashtable) || type == typeof(object)) {
				return true;
			}
			if (type.IsArray) {
				return IsAllowed(type.GetElementType());
			}
			// The game's own saved struct, and the collections it is saved in: List<T>,
			// Dictionary<K,V> with the pairs and key comparer BinaryFormatter writes for it, each
			// allowed only when its type arguments are themselves allowed.
			if (type == typeof(ThemeLevelData)) {
				return true;
			}
			if (type.IsGenericType) {
				Type definition = type.GetGenericTypeDefinition();
				Type[] arguments = type.GetGenericArguments();
				bool collection = definition == typeof(List<>) || definition == typeof(Dictionary<,>) || definition == typeof(KeyValuePair<,>);
				bool keyComparer = arguments.Length == 1 && type == typeof(EqualityComparer<>).MakeGenericType(arguments).GetProperty("Default").GetValue(null).GetType();
				return (collection || keyComparer) && Array.TrueForAll(arguments, IsAllowed);
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
		}
	}

	private Hashtable h;

	static SaveData data = null;
	public SaveData() {
		h = new Hashtable();
	}

	/// <summary>
	/// Values go into a Hashtable, so anything saved must also pass the binder's type rules or the
	/// next Load will reject it.
	/// </summary>
	public void Set<T>(string key, T value) {
		h[key] = value;       
	}

	public T Get<T>(string key, T defaultValue) {
		if (h.ContainsKey(key)) {
			// The cast throws if the stored value has a different type than T, for example an int
			// read as a float.
			return (T) h[key];
		}

		return defaultValue;
	}

	static bool initialized = false;

	/// <summary>
	/// Creates an empty store before loading, so Get and Set work even when no save file exists.
	/// </summary>
	public static void Init() {
		if (initialized) return;

		data = new SaveData();
		initialized = true;

		Load();
	}

	public static void Load() {
		// A stored value that fails the binder makes Deserialize throw; the file is closed either
		// way.
		if (File.Exists(Application.persistentDataPath + "/save.dat")) {
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream file = File.Open(Application.persistentDataPath + "/save.dat", FileMode.Open);
			try {
				data = (SaveData)bf.Deserialize(file);
			} finally {
				file.Close();
			}
		} else {
			
			// Somehow, this file is missing
			Save();
			Load();
		}
	}

	public static void Delete() {
		if (File.Exists(Application.persistentDataPath + "/save.dat")) {
			File.Delete(Application.persistentDataPath + "/save.dat");
		}
	}

	public static void Save() {
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + "/save.dat");
		try {
			bf.Serialize(file, data);
		} finally {
			file.Close();
		}
	}
	
	public static T GetValue<T>(string key, T defaultValue) {
		return data.Get<T>(key, defaultValue);
	}

	public static void SetValue<T>(string key, T value) {
		data.Set<T>(key, value);
	}
}
