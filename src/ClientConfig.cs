/*
 * Keeps two long values, uid and cid, in one cached Configs instance that is saved as XML in
 * Unity's persistent data folder. Reads go through GetConfigs, which loads the file on first use.
 * If no file exists, it falls back to a fresh instance holding zeros. Each property setter changes
 * the cached instance and then rewrites the whole file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

public static class ClientConfig {
	[Serializable]
	public class Configs {
		public long uid = 0;
		public long cid = 0;
	}

	private const string fileName = "/clientConfig.xml";
	private static Configs configs;

	public static long uid {
		get { return GetConfigs().uid; }
		set { 
			Configs c = GetConfigs();
			c.uid = value;
			StoreConfigs();
		}
	}

	public static long cid {
		get { return GetConfigs ().cid; }
		set { 
			Configs c = GetConfigs();
			c.cid = value;
			StoreConfigs();
		}
	}

	public static Configs GetConfigs () {
		// LoadConfigs returns null when the file is missing, so the second check supplies
		// defaults. After that the cache is non-null and the file is not read again.
		if (configs == null) {
			configs = LoadConfigs();
		}
		if (configs == null) {
			configs = new Configs();
		}
		return configs;
	}

	private static Configs LoadConfigs () {
		string path = Application.persistentDataPath;
		Debug.Log("Loading clientConfig from " + path);
		if (File.Exists(path + fileName)) {
			using (Stream stream = File.OpenRead(path + fileName)) {
				XmlSerializer serializer = new XmlSerializer(typeof(Configs));
				Configs loadedConfigs = new Configs();
				// An existing but empty file gives default values instead of a deserialization
				// attempt.
				if(stream.Length > 0) loadedConfigs = serializer.Deserialize(stream) as Configs;
				stream.Close();
				Debug.Log("clientConfig loaded");
				return loadedConfigs;
			}
		} 
		return null;
	}

	private static void StoreConfigs () {
		string path = Application.persistentDataPath;
		XmlSerializer serializer = new XmlSerializer(typeof(Configs));
		using (var stream = File.Open(path + fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite)) {
			// OpenOrCreate keeps old content, so truncating first stops a shorter document from
			// leaving stale trailing bytes.
			stream.SetLength(0);
			serializer.Serialize(stream, configs);
			stream.Close();
		}
	}
}
