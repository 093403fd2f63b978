/*
 * Stores single values on disk, one file per key named key.dat under the persistent data path,
 * written with a BinaryFormatter. A Vector3 is stored as a three-element float array and rebuilt
 * on load. Each Load method logs a warning and returns a default when the file is missing: zero,
 * false, the current time or a zero vector. A single instance lives across scene loads and is
 * exposed through the static saveLoad field.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using System;
using Fabric.Crashlytics;

public class SaveLoad : MonoBehaviour {

	public static SaveLoad saveLoad;
	private string persistentPath;

	BinaryFormatter bf = new BinaryFormatter { Binder = new SaveDataBinder() };

	private sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Type names read from save data are matched on FullName only, ignoring the assembly name.
		/// Any other type makes Deserialize throw a SerializationException, which reaches the Load
		/// caller.
		/// </summary>
		private static readonly Type[] allowedTypes = { typeof(int), typeof(float), typeof(long), typeof(bool), typeof(DateTime), typeof(float[]) };

		public override Type BindToType(string assemblyName, string typeName)
		{
			foreach (Type allowed in allowedTypes)
			{
				if (allowed.FullName == typeName)
				{
					return allowed;
				}
			}
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}

	void Awake () {
		// The first instance survives scene loads, and any later copy destroys its GameObject.
		// Destroy is deferred, so the rest of Awake still runs.
		if(saveLoad == null)
        {
			DontDestroyOnLoad (gameObject);
			saveLoad = this;
		}
        else if(saveLoad != this)
        {
			Destroy (gameObject);
		}
		persistentPath = PersistentPath.persistentDataPath;
	}
		
	/// <summary>
	/// Reports only whether the key's file exists, not whether its contents are readable or of the
	/// expected type.
	/// </summary>
	public bool KeyExists(string key)
    {
		if(File.Exists(DataPath(key)))
        {
			return true;
		}
		return false;
	}

	#region INT
	public void SaveInt(string key, int data)
    {
		FileStream file;

		// Only SaveInt guards file creation. A failure is reported to Crashlytics, shown as a
		// notification, and nothing is written.
		try
        {
			file = File.Create (DataPath (key));
		}
        catch (Exception ex)
        {
			Crashlytics.RecordCustomException ("SaveInt", "Unauthorized Access", ex.ToString());
			ShowWarning (ex.ToString ());
			return;
		}

		bf.Serialize (file, data);
		file.Close ();
	}

	public int LoadInt(string key)
    {
		if(File.Exists(DataPath(key)))
        {
			FileStream file = File.Open (DataPath (key), FileMode.Open);
			int data = (int)bf.Deserialize (file);
			file.Close ();
			return data;
		}
		Debug.LogWarning ("LOAD FAILED");
		return 0;
	}
	#endregion

	#region FLOAT
	public void SaveFloat(string key, float data)
    {
		FileStream file = File.Create (DataPath (key));
		bf.Serialize (file, data);
		file.Close ();
	}

	public float LoadFloat(string key)
    {
		if(File.Exists(DataPath(key)))
        {
			FileStream file = File.Open (DataPath (key), FileMode.Open);
			float data = (float)bf.Deserialize (file);
			file.Close ();
			return data;
		}
		Debug.LogWarning ("LOAD FAILED");
		return 0.0f;
	}
	#endregion

	#region LONG
	public void SaveLong(string key, long data)
    {
		FileStream file = File.Create (DataPath (key));
		bf.Serialize (file, data);
		file.Close ();
	}

	public long LoadLong(string key)
    {
		if(File.Exists(DataPath(key)))
        {
			FileStream file = File.Open (DataPath (key), FileMode.Open);
			long data = (long)bf.Deserialize (file);
			file.Close ();
			return data;
		}
		Debug.LogWarning ("LOAD FAILED");
		return 0;
	}
	#endregion

	#region BOOL
	public void SaveBool(string key, bool data)
    {
		FileStream file = File.Create (DataPath (key));
		bf.Serialize (file, data);
		file.Close ();
	}

	public bool LoadBool(string key)
    {
		if(File.Exists(DataPath(key)))
        {
			FileStream file = File.Open (DataPath (key), FileMode.Open);
			bool data = (bool)bf.Deserialize (file);
			file.Close ();
			return data;
		}
		Debug.LogWarning ("LOAD FAILED");
		return false;
	}
	#endregion

	#region DATETIME
	public void SaveDateTime(string key, DateTime data)
    {
		FileStream file = File.Create(DataPath(key));
		bf.Serialize(file, data);
		file.Close();
	}

    public DateTime LoadDateTime (string key)
    {
		if(File.Exists(DataPath(key)))
        {
			FileStream file = File.Open(DataPath(key), FileMode.Open);
			DateTime data = (DateTime)bf.Deserialize(file);
			file.Close();
			return data;
		}
		Debug.LogWarning("LOAD FAILED");
		// A missing date loads as the current moment rather than a fixed value.
		return DateTime.Now;
	}
	#endregion

	#region VECTOR3
	public void SaveVector3 (string key, Vector3 data)
    {
		float[] array = new float[3];
		array[0] = data.x;
		array[1] = data.y;
		array[2] = data.z;

		FileStream file = File.Create (DataPath (key));
		bf.Serialize (file, array);
		file.Close ();
	}

	public Vector3 LoadVector3 (string key)
    {
		if(File.Exists(DataPath(key)))
        {
			FileStream file = File.Open(DataPath(key), FileMode.Open);
			float[] array = (float[])bf.Deserialize(file);
			file.Close();
			// Expects the stored array to hold at least three elements, as SaveVector3 writes.
			return new Vector3(array[0], array[1], array[2]);
		}
		Debug.LogWarning("LOAD FAILED");
		return Vector3.zero;
	}

	#endregion

	private string DataPath(string key)
    {
		// For key "coins" this yields persistentPath + "/coins.dat"; the key is inserted as given.
		return persistentPath + "/" + key + ".dat";
	}

	private void ShowWarning(string warning)
    {
		// Looks up the notification manager at the moment of the warning instead of caching it.
		NotificationManager nm = FindObjectOfType<NotificationManager> ();
		nm.ShowNewNotification (warning);
	}
}
