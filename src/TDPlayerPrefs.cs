using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class TDPlayerPrefs
{
	// For Obsfucate:
	private const int obsficateHashLength = 3457;
	private const int obsficateDataLength = 7;
	public static bool checkPlayerPrefsAsFallBack = false;

	// Information for processes and inclusion within outside processes:
	public static bool disableSaveFunction = false;
	public static bool enableTimer = true;
	public static bool uploadToCloudRequired = false;
	public static bool dataNotUploaded = false;

	// Delegate for describing the game state:
	public delegate void getGameDescriptionDelegate(out string description);
	public static Action onExternalChange = null;
	public static getGameDescriptionDelegate getGameDescription;

	// Returns the Store for this PlayerPrefs:
	// Access the store for direct access to variables.
	// Store.SetInt(), Store.GetInt(), etc.
	private static TDPlayerPrefsStore store = new TDPlayerPrefsStore();
	public static TDPlayerPrefsStore Store
	{
		get
		{
			return store;
		}
	}

	// Returns true if any sets made this session are unsaved:
	public static bool ContainsUnsavedChanges
	{
		get
		{
			return store.ContainsUnsavedChanges;
		}
	}

	// Used for auto save, to cover enough data so several successive writes
	// do not result in several file writes.
	public static float SecondsSinceLastUnsavedChange
	{
		get
		{
			return store.SecondsSinceLastUnsavedChange;
		}
	}

    // Other variables:
	public static string filename = Application.persistentDataPath + "/TDPlayerPrefs.dat";
    private static byte[] secretKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private static SHA1 hashAlgo = null;
	public static bool systemReady = true;

	// Instantiates this Singleton if has not been created and does other start actions for this system:
	private static void Init()
	{
		if(hashAlgo != null)
			return;

        hashAlgo = new SHA1Managed();
		TDPlayerPrefs.DoLoad();

		if(enableTimer)
		{
			// Setup and reset time that forces a File Save after a set amount of seconds:
			TDPlayerPrefsTimer.Paused = false;
		}
    }

	//=============================================================================
	// Accessors:
	//=============================================================================

	public static int GetVersion(string key)
	{
		return store.GetVersion(key);
	}

	/// <summary>
    /// Set the value of a preference.
    /// </summary>
    public static void SetInt(string key, int val, TDPlayerPrefsSyncType sync = TDPlayerPrefsSyncType.Local, int version = 0)
	{
		Init();

		if(!systemReady)
		{
			Debug.Log("TDPlayerPrefs Set before started" + key + " " + val);
			return;
		}

		store.SetInt(key, val, sync, version);
    }


    /// <summary>
    /// Get the value of a preference.
    /// </summary>
    public static int GetInt(string key, int defaultVal = 0)
	{
		Init();

        return store.GetInt(key, defaultVal);
	}

	/// <summary>
	/// Set the value of a preference.
	/// </summary>
	public static void SetFloat(string key, float val, TDPlayerPrefsSyncType sync = TDPlayerPrefsSyncType.Local, int version = 0)
	{
		Init();

		if(!systemReady)
		{
			Debug.Log("TDPlayerPrefs Set before started" + key + " " + val);
			return;
		}

		store.SetFloat(key, val, sync, version);
	}

	/// <summary>
	/// Get the value of a preference.
    /// </summary>
	public static float GetFloat(string key, float defaultVal = 0)
	{
		Init();

		return store.GetFloat(key, defaultVal);
	}

	/// <summary>
	/// Set the value of a preference.
	/// </summary>
	public static void SetString(string key, string val, TDPlayerPrefsSyncType sync = TDPlayerPrefsSyncType.Local, int version = 0)
	{
		Init();

		if(!systemReady)
		{
			Debug.Log("TDPlayerPrefs Set before started" + key + " " + val);
			return;
		}

		store.SetString(key, val, sync, version);
    }


    /// <summary>
    /// Get the value of a preference.
    /// </summary>
    public static string GetString(string key, string defaultVal = "")
	{
		Init();

		return store.GetString(key, defaultVal);
	}

	public static TDPlayerPrefsTypes GetType(string key)
	{
		Init();

		return store.GetType(key);
	}

	public static void ForAllKeys(Action<string> Do)
	{
		Init();

		store.ForAllKeys( Do );
	}

	public static void ForAllKeys(TDPlayerPrefsTypes type, TDPlayerPrefsSyncType sync, Action<string> Do)
	{
		Init();

		store.ForAllKeys( type, sync, Do );
	}

	/// <summary>
	/// Checks if an key exists within the system.
	/// </summary>
	public static bool HasKey(string key)
	{
		Init();

		return store.HasKey(key);
    }

    public static void DeleteKey(string key)
    {
		Init();

		store.DeleteKey(key);
	}

	/// <summary>
	/// Removes all preference keys and values.
	/// This cannot be undone.
	/// </summary>
	public static void DeleteAll()
	{
		Init();

		store.DeleteAll();
    }


	/// <summary>
	/// Saves to disk unless saving is disabled.
	/// </summary>
	public static void Save()
	{
		if(!disableSaveFunction)
		{
			DoSave();				
		}
	}

    // Checks if the system wants a conflict resolved between sync systems:
    public static string IsCloudConflict()
    {
        return null;
    }

	public static void SetResolveConflictCallBack(Action<string> cb)
	{
	}

    public static void ResolveConflict(bool useCloud)
    {

	}

	private static string GetVersionInfo(string input, string defaultDesc)
	{
		// Takes the text between a leading '|' and the next '|'; "|v3|rest" gives "v3". Returns
		// defaultDesc when the input does not start with '|' or the part is empty.
		if (input != null && input.Length > 0 && input[0] == '|')
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder(128);
			int i = 1;
			while (i < input.Length && input[i] != '|')
			{
				b.Append(input[i]);
				i++;
			}
			if (i < input.Length)
				i++;
			if (b.Length > 0)
				return b.ToString();
		}
		return defaultDesc;
	}

	//=============================================================================
	// Persistency:
	//=============================================================================

	private static byte[] GetData()
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(ms);
		// The key is hashed together with the data but is never written to the file, so the file
		// alone cannot produce a matching hash.
		writer.Write(secretKey);
		// A random float after the key changes the bytes, and so the hash, on every save even when
		// the values are unchanged; DecodeData skips it unread.
		writer.Write(UnityEngine.Random.value);
		store.GetData(writer);
		return ms.ToArray();
	}

	private static void DecodeData(byte[] data)
	{
		using(BinaryReader reader = new BinaryReader(new MemoryStream(data)))
		{
			reader.ReadBytes(secretKey.Length);
			reader.ReadSingle();
			store.DecodeData(reader);
		}
	}

	/// <summary>
	/// Saves all preferences to disk.
	/// </summary>
	public static void DoSave()
	{
		Init();

		byte[] data = GetData();

		byte[] hash = hashAlgo.ComputeHash(data);
		using(FileStream fs = File.Create(filename))
		{
			BinaryWriter writer = new BinaryWriter(fs);
			writer.Write(hash.Length - obsficateHashLength);
			writer.Write(hash);

			// Only the bytes after the key prefix are written; TryLoad puts the prefix back before
			// checking the hash.
			int length = data.Length - secretKey.Length;
			writer.Write(length * obsficateDataLength);
			writer.Write(data, secretKey.Length, length);
		}

		// The backup is refreshed only after the main file was fully written and closed, so a save
		// that fails partway leaves the previous backup in place.
		if (File.Exists(filename + ".bak"))
			File.Delete(filename + ".bak");
		File.Copy(filename, filename + ".bak");

		store.MarkAsSaved();
	}

	public static void DoLoad()
	{
		// The backup is read only when the main file is missing, damaged or has a mismatched hash;
		// a good backup is then copied over the main file so the next load starts from it.
		if(!TryLoad(filename))
		{
			if(TryLoad(filename + ".bak"))
			{
				store.MarkAsSaved();				
				if (File.Exists(filename))
					File.Delete(filename);
				File.Copy(filename + ".bak", filename);
			}
		}
		else
		{
			store.MarkAsSaved();
		}
	}

	private static bool TryLoad(string path)
	{
		Init();

		try
		{
			// does this file exist?
			if (File.Exists(path))
			{
				// open the file
				using(BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open)))
				{
					// unpack the hash
					int length = reader.ReadInt32() + obsficateHashLength;
					byte[] readHash = reader.ReadBytes(length);
					// read the file into memory
					int dLength = reader.ReadInt32() / obsficateDataLength;
					// The key prefix is not written to the file, so it is restored in front of the
					// payload before hashing; without it the hash would never match what DoSave
					// computed.
					byte[] data = new byte[dLength + secretKey.Length];
					reader.Read(data, secretKey.Length, dLength);
					for(int i = 0; i < secretKey.Length; i++)
						data[i] = secretKey[i];
					// compute the correct hash
					byte[] computedHash = hashAlgo.ComputeHash(data);
					// pop out early if computed hash not matching
					for(int i = 0; i < computedHash.Length; i++)
					{
						if(computedHash[i] != readHash[i])
							return false;
					}

					// continue decoding the file...
					DecodeData(data);

					return true;
				}
			}
		}
		catch (Exception ex)
		{
			// if there was an issue loading a file, just report it and go on
			Debug.LogError(ex.Message);
		}
		return false;
	}

}

public class TDPlayerPrefsStore
{
	// Support for checking PlayerPrefs as a fallback.
	// has to be public for Store object to be made:
	public bool checkPlayerPrefsAsFallBack = false;

	// Variables:
	protected Dictionary<string, int> versions = new Dictionary<string, int>();
	protected Dictionary<string, long> timeStamps = new Dictionary<string, long>();
	protected Dictionary<string, int> keys = new Dictionary<string, int>();
	protected List<int> integers = new List<int>();
	protected List<float> floats = new List<float>();
	protected List<string> strings = new List<string>();
	protected DateTime lastUnsavedChange = DateTime.MinValue;

	// Returns true if any sets made this session are unsaved:
	public bool ContainsUnsavedChanges
	{
		get
		{
			// DateTime.MinValue marks the saved state; any other value is the time of the first
			// change not yet saved.
			return lastUnsavedChange != DateTime.MinValue;
		}
	}

	public virtual void UploadIfChanged()
	{
	}

	// Used for auto save, to cover enough data so several successive writes
	// do not result in several file writes.
	public float SecondsSinceLastUnsavedChange
	{
		get
		{
			// Returns 0 when nothing is unsaved, so the auto save timer never fires on a saved
			// store.
			if(lastUnsavedChange != DateTime.MinValue)
			{
				return (float)(DateTime.UtcNow - lastUnsavedChange).TotalSeconds;
			}

			return 0.0f;
		}
	}

	/// <summary>
	/// Set the value of a preference.
	/// </summary>
	public void SetInt(string key, int val, TDPlayerPrefsSyncType sync = TDPlayerPrefsSyncType.Local, int version = 0)
	{
		Set(TDPlayerPrefsTypes.Integer, integers, key, val, sync, version);
    }

    /// <summary>
    /// Get the value of a preference.
    /// </summary>
    public int GetInt(string key, int defaultVal = 0)
	{
		return Get(TDPlayerPrefsTypes.Integer, integers, key, defaultVal);
    }

    /// <summary>
    /// Set the value of a preference.
    /// </summary>
    public void SetFloat(string key, float val, TDPlayerPrefsSyncType sync = TDPlayerPrefsSyncType.Local, int version = 0)
	{
		Set(TDPlayerPrefsTypes.Float, floats, key, val, sync, version);
    }


	/// <summary>
	/// Get the value of a preference.
	/// </summary>
	public float GetFloat(string key, float defaultVal = 0)
	{
		return Get(TDPlayerPrefsTypes.Float, floats, key, defaultVal);
	}

	/// <summary>
	/// Set the value of a preference.
	/// </summary>
	public void SetString(string key, string val, TDPlayerPrefsSyncType sync = TDPlayerPrefsSyncType.Local, int version = 0)
	{
		Set(TDPlayerPrefsTypes.String, strings, key, val, sync, version);
    }

    /// <summary>
    /// Get the value of a preference.
    /// </summary>
    public string GetString(string key, string defaultVal = "")
	{
		return Get(TDPlayerPrefsTypes.String, strings, key, defaultVal);
	}

	private void Set<T>(TDPlayerPrefsTypes type, List<T> values, string key, T val, TDPlayerPrefsSyncType sync = TDPlayerPrefsSyncType.Local, int version = 0, long testTime = 0)
	{
		int index;
		if(keys.TryGetValue(key, out index))
		{
			TDPlayerPrefsTypes actualType = GetType(index);
			if (actualType == type)
			{
				TDPlayerPrefsSyncType actualSync = GetSyncType(index);
				// A Local set keeps whatever sync type the key already has, so plain writes never
				// change how an existing key is merged.
				if (sync == TDPlayerPrefsSyncType.Local)
				{
					sync = actualSync;
				}
				else
				if (actualSync == TDPlayerPrefsSyncType.Local)
				{ // Allow deprecated keys to be upgraded
					actualSync = sync;
				}
				if (
					(sync == TDPlayerPrefsSyncType.LargestVersioned && actualSync == TDPlayerPrefsSyncType.Largest) ||
					(sync == TDPlayerPrefsSyncType.SmallestVersioned && actualSync == TDPlayerPrefsSyncType.Smallest))
				{ // Upgrade to versioned in this instance
					Debug.Log("Upgrade " + key + " to " + sync);
					// Rewrites the packed entry so the key stays versioned from now on; the list
					// position is kept.
					keys[key] = EncodeIndex(GetIndex(index), type, sync);
					actualSync = sync;
				}
				if (actualSync == sync)
				{
					index = GetIndex(index);
					switch (sync)
					{
						case TDPlayerPrefsSyncType.Manual:
						case TDPlayerPrefsSyncType.Local:
							values[index] = val;
							break;
						case TDPlayerPrefsSyncType.Largest:
						case TDPlayerPrefsSyncType.LargestVersioned:
							bool betterVersion = false;
							// A positive version newer than the stored one wins even if the value
							// is smaller; version -1 forces the write without touching the stored
							// version.
							if (actualSync == TDPlayerPrefsSyncType.LargestVersioned && version > 0)
							{ // Check the version numbers
								betterVersion = BetterVersion(key, version);
							}
							else if (version == -1)
							{ // Forced write
								betterVersion = true;
							}								
							switch (type)
							{
								case TDPlayerPrefsTypes.Integer:
									if (betterVersion || ((int)(object)val) >= ((int)(object)values[index]))
									{
										values[index] = val;
									}
									else
									{
										Debug.LogWarning("Setting key '" + key + "' to " + val.ToString() + " ignored as sync type set to greater and current value is " + values[index].ToString());
										return;
									}
									break;
								case TDPlayerPrefsTypes.Float:
									if (betterVersion || ((float)(object)val) >= ((float)(object)values[index]))
									{
										values[index] = val;
									}
									else
									{
										Debug.LogWarning("Setting key '" + key + "' to " + val.ToString() + " ignored as sync type set to greater and current value is " + values[index].ToString());
										return;
									}
									break;
								case TDPlayerPrefsTypes.String:
									// Strings are compared by length only, so a longer string wins
									// under Largest and a shorter one under Smallest, whatever the
									// text.
									if (betterVersion || ((string)(object)val).Length >= ((string)(object)values[index]).Length)
									{
										values[index] = val;
									}
									else
									{
										Debug.LogWarning("Setting key '" + key + "' to " + val.ToString() + " ignored as sync type set to greater and current value is " + values[index].ToString());
										return;
									}
									break;
							}
							break;
						case TDPlayerPrefsSyncType.Smallest:
						case TDPlayerPrefsSyncType.SmallestVersioned:
							betterVersion = false;
							if (actualSync == TDPlayerPrefsSyncType.SmallestVersioned && version > 0)
							{ // Check the version numbers
								betterVersion = BetterVersion(key, version);
							}
							switch (type)
							{
								case TDPlayerPrefsTypes.Integer:
									if (betterVersion || ((int)(object)val) <= ((int)(object)values[index]))
									{
										values[index] = val;
									}
									else
									{
										Debug.LogWarning("Setting key '" + key + "' to " + val.ToString() + " ignored as sync type set to smaller and current value is " + values[index].ToString());
										return;
									}
									break;
								case TDPlayerPrefsTypes.Float:
									if (betterVersion || ((float)(object)val) <= ((float)(object)values[index]))
									{
										values[index] = val;
									}
									else
									{
										Debug.LogWarning("Setting key '" + key + "' to " + val.ToString() + " ignored as sync type set to smaller and current value is " + values[index].ToString());
										return;
									}
									break;
								case TDPlayerPrefsTypes.String:
									if (betterVersion || ((string)(object)val).Length <= ((string)(object)values[index]).Length)
									{
										values[index] = val;
									}
									else
									{
										Debug.LogWarning("Setting key '" + key + "' to " + val.ToString() + " ignored as sync type set to smaller and current value is " + values[index].ToString());
										return;
									}
									break;
							}
							break;
						case TDPlayerPrefsSyncType.MostRecent:
							bool eval = false;
							// A testTime of zero means the write comes from this device and always
							// wins; an imported time wins only when it is later than the stored
							// stamp, or when none is stored.
							if (testTime == 0)
							{ // Setting from this device
								eval = true;
								testTime = DateTime.UtcNow.ToFileTimeUtc();
							}
							else
							{ // Setting from imported info
								long recentTime;
								if (timeStamps.TryGetValue(key, out recentTime))
								{
									if (testTime > recentTime)
										eval = true;
								}
								else
								{
									eval = true;
								}
							}
							if (eval)
							{
								values[index] = val;
								// The stamp saved is the current time, not testTime, so later
								// imports are compared against when the value was applied here.
								timeStamps[key] = DateTime.UtcNow.ToFileTimeUtc();
							}
							else
							{
								return;
							}							
							break;
					}
				}
				else
				{
					// A set with a different sync type is logged and dropped, but the store is
					// still marked as changed below.
					Debug.Log("Key '" + key + "' already exists with a different sync type of " + actualSync.ToString() + " instead of " + sync.ToString());
				}
			}
			else
			{
				Debug.Log("Key '" + key + "' already exists as a " + actualType.ToString());
			}
		}
		else
		{
			keys.Add(key, EncodeIndex(values.Count, type, sync));
			if (sync == TDPlayerPrefsSyncType.MostRecent)
				timeStamps[key] = DateTime.UtcNow.ToFileTimeUtc();
			if (sync == TDPlayerPrefsSyncType.LargestVersioned || sync == TDPlayerPrefsSyncType.SmallestVersioned)
				versions[key] = version;
			values.Add(val);
		}
		// Reached for accepted writes and for mismatched type or sync; rejected Largest, Smallest
		// and MostRecent writes return earlier and leave the save state untouched.
		lastUnsavedChange = DateTime.UtcNow;
	}

	public int GetVersion(string key)
	{
		// Keys without a stored version report 0.
		int version = -1;
		if (versions.TryGetValue(key, out version))
			return version;
		return 0;
	}
	/// <summary>
	/// Accepts only positive versions strictly greater than the stored one, and records the new
	/// version when it does; the first version seen for a key is always accepted.
	/// </summary>
	private bool BetterVersion(string key, int version)
	{
		if (version > 0)
		{
			if (versions.ContainsKey(key))
			{
				if (version > versions[key])
				{
					versions[key] = version;
					return true;
				}
			}
			else
			{
				versions[key] = version;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Packs three fields into one int: list position in the low 16 bits, sync type in bits 16-23,
	/// value type in bits 24 and up. Position 5, type 2, sync 3 gives 5 | 0x02000000 | 0x00030000.
	/// Positions above 65535 would spill into the sync bits.
	/// </summary>
	public int EncodeIndex(int index, TDPlayerPrefsTypes type, TDPlayerPrefsSyncType sync)
	{
		return index | ((int)type << 24) | ((int)sync << 16);
	}
	public int GetIndex(int index)
	{
		return index & 0x0000ffff;
	}
	public TDPlayerPrefsTypes GetType(int index)
	{
		return (TDPlayerPrefsTypes)(index >> 24);
	}
	public TDPlayerPrefsTypes GetType(string key)
	{
		return GetType( keys[key] );
	}
	public TDPlayerPrefsSyncType GetSyncType(int index)
	{
		return (TDPlayerPrefsSyncType)((index >> 16) & 0xff);
	}
	public TDPlayerPrefsSyncType GetSyncType(string key)
	{
		return GetSyncType( keys[key] );
	}

	public void ForAllKeys(Action<string> Do)
	{
		foreach( KeyValuePair<string, int> kvp in keys )
		{
			Do.Invoke( kvp.Key );
		}
	}

	public void ForAllKeys(TDPlayerPrefsTypes type, TDPlayerPrefsSyncType sync, Action<string> Do)
	{
		foreach( KeyValuePair<string, int> kvp in keys )
		{
			if ( GetSyncType(kvp.Key) == sync && GetType(kvp.Key) == type )
				Do.Invoke( kvp.Key );
		}
	}

	private T Get<T>(TDPlayerPrefsTypes type, List<T> values, string key, T defaultVal)
	{
		int index;
		if(keys.TryGetValue(key, out index))
		{
			TDPlayerPrefsTypes actualType = GetType(index);
			if (actualType == type)
			{
				return values[GetIndex(index)];
			}
			else
			{
				// Reading a key through the wrong typed getter throws, while setting it with the
				// wrong type only logs.
				throw new InvalidOperationException("Key '" + key + "' is of the wrong type and exists as a " + actualType);
			}
		}
		// A key missing from this store but present in Unity's PlayerPrefs is copied in as Local,
		// so each key is read from PlayerPrefs at most once.
		if (checkPlayerPrefsAsFallBack && PlayerPrefs.HasKey(key))
		{
			switch(type)
			{
				case TDPlayerPrefsTypes.Integer:
					defaultVal = (T)(object)PlayerPrefs.GetInt(key, ((int)(object)defaultVal));
					break;
				case TDPlayerPrefsTypes.Float:
					defaultVal = (T)(object)PlayerPrefs.GetFloat(key, ((float)(object)defaultVal));
					break;
				case TDPlayerPrefsTypes.String:
					defaultVal = (T)(object)PlayerPrefs.GetString(key, ((string)(object)defaultVal));
					break;
			}
			Set(type, values, key, defaultVal);
		}
		return defaultVal;
	}

	public bool HasKey(string key)
	{
		return keys.ContainsKey(key);
	}

	// Returns true if any different values or additional keys
	public bool Merge(TDPlayerPrefsStore mergeFrom)
	{
		// Any accepted set moves lastUnsavedChange forward, so comparing with the value before
		// merging tells whether anything changed.
		DateTime saveDirtied = lastUnsavedChange;
		foreach (KeyValuePair<string, int> kvp in mergeFrom.keys)
		{
			TDPlayerPrefsSyncType syncType = mergeFrom.GetSyncType(kvp.Value);
			int version = 0;
			// Only versioned keys carry their version across; other sync types merge with version
			// 0.
			if (syncType == TDPlayerPrefsSyncType.LargestVersioned || syncType == TDPlayerPrefsSyncType.SmallestVersioned)
				mergeFrom.versions.TryGetValue(kvp.Key, out version);
			long testTime = 0;
			if (syncType == TDPlayerPrefsSyncType.MostRecent)
				mergeFrom.timeStamps.TryGetValue(kvp.Key, out testTime);
			switch (mergeFrom.GetType(kvp.Value))
			{
				case TDPlayerPrefsTypes.Float:
					Set(TDPlayerPrefsTypes.Float, floats, kvp.Key, mergeFrom.GetFloat(kvp.Key, 0.0f), syncType, version, testTime);
					break;
				case TDPlayerPrefsTypes.String:
					Set(TDPlayerPrefsTypes.String, strings, kvp.Key, mergeFrom.GetString(kvp.Key, string.Empty), syncType, version, testTime);
					break;
				case TDPlayerPrefsTypes.Integer:
					Set(TDPlayerPrefsTypes.Integer, integers, kvp.Key, mergeFrom.GetInt(kvp.Key, 0), syncType, version, testTime);
					break;
			}
		}
		return lastUnsavedChange > saveDirtied;
	}

	public void DeleteKey(string key)
	{
		int index;
		if (keys.TryGetValue(key, out index))
		{
			TDPlayerPrefsTypes type = GetType(index);
			int actualIndex = GetIndex(index);
			keys.Remove(key);
			switch (type)
			{
				case TDPlayerPrefsTypes.Integer:
					integers.RemoveAt(actualIndex);
					break;
				case TDPlayerPrefsTypes.Float:
					floats.RemoveAt(actualIndex);
					break;
				case TDPlayerPrefsTypes.String:
					strings.RemoveAt(actualIndex);
					break;
			}
			if (timeStamps.ContainsKey(key))
				timeStamps.Remove(key);

			// fix up indexes of all remaining keys that use the same index list
			List<string> changeKeys = new List<string>();
			foreach(KeyValuePair<string, int> kvp in keys)
			{
				if (GetType(kvp.Value) == type && GetIndex(kvp.Value) > actualIndex)
					changeKeys.Add(kvp.Key);
			}
			// Decrementing the packed value lowers only the position field, because every shifted
			// key's position is at least 1 and cannot borrow into the type or sync bits.
			foreach(string changeKey in changeKeys)
				keys[changeKey]--;

			lastUnsavedChange = DateTime.UtcNow;
		}
		else
		{
			// Log nothing. Key does not exist (anymore).
		}
	}

	/// <summary>
	/// Removes all preference keys and values.
	/// This cannot be undone.
	/// </summary>
	public void DeleteAll()
	{
		keys.Clear();
		integers.Clear();
		floats.Clear();
		strings.Clear();
		timeStamps.Clear();
		lastUnsavedChange = DateTime.UtcNow;
    }

	public void MarkAsSaved()
	{
		lastUnsavedChange = DateTime.MinValue;
	}

	public void MarkAsDirty()
	{
		lastUnsavedChange = DateTime.UtcNow;
	}

	public void GetData(BinaryWriter writer)
	{
		// Format 2 adds the timestamp block and format 3 the version block; DecodeData reads each
		// only when the file's format has it, so older files load without them.
		writer.Write(3); // file format version
		writer.Write(keys.Count);
		foreach(KeyValuePair<string, int> kvp in keys)
		{
			writer.Write(kvp.Key);
			writer.Write(kvp.Value);
		}
		writer.Write(integers.Count);
		foreach(int i in integers)
		{
			writer.Write(i);
		}
		writer.Write(floats.Count);
		foreach(float i in floats)
		{
			writer.Write(i);
		}
		writer.Write(strings.Count);
		foreach(string i in strings)
		{
			writer.Write(i);
		}
		writer.Write(timeStamps.Count);
		foreach(KeyValuePair<string, long> kvp in timeStamps)
		{
			writer.Write(kvp.Key);
			writer.Write(kvp.Value);
		}
		writer.Write(versions.Count);
		foreach(KeyValuePair<string, int> kvp in versions)
		{
			writer.Write(kvp.Key);
			writer.Write(kvp.Value);
		}
	}

	/// <summary>
	/// The read order must match GetData exactly: version, keys, integers, floats, strings,
	/// timestamps, then versions.
	/// </summary>
	public void DecodeData(BinaryReader reader)
	{
		int formatVersion = reader.ReadInt32();
		// unpack the keys
		int keyCount = reader.ReadInt32();
		keys.Clear();
		for(int i = 0; i < keyCount; i++)
		{
			string key = reader.ReadString();
			int val = reader.ReadInt32();
			keys.Add(key, val);
		}

		// unpack the integers
		integers.Clear();
		int intCnt = reader.ReadInt32();
		for(int i = 0; i < intCnt; i++)
		{
			int iVal = reader.ReadInt32();
			integers.Add(iVal);
		}

		// unpack the floats
		floats.Clear();
		intCnt = reader.ReadInt32();
		for(int i = 0; i < intCnt; i++)
		{
			float fVal = reader.ReadSingle();
			floats.Add(fVal);
		}

		// unpack the strings
		strings.Clear();
		intCnt = reader.ReadInt32();
		for(int i = 0; i < intCnt; i++)
		{
			string sVal = reader.ReadString();
			strings.Add(sVal);
		}
		if (formatVersion >= 2)
		{
			int timeStampCount = reader.ReadInt32();
			timeStamps.Clear();
			for (int i = 0; i < timeStampCount; i++)
			{
				string key = reader.ReadString();
				long val = reader.ReadInt64();
				timeStamps.Add(key, val);
			}
		}
		if (formatVersion >= 3)
		{
			int versionCount = reader.ReadInt32();
			versions.Clear();
			for (int i = 0; i < versionCount; i++)
			{
				string key = reader.ReadString();
				int val = reader.ReadInt32();
				versions.Add(key, val);
			}
		}
	}
}

public class TDPlayerPrefsTimer : UtilsMonoSingleton<TDPlayerPrefsTimer>
{
	private float lastSync = 0f;

	/// <summary>
	/// Pauses/Start this whole script object
	/// </summary>
	public static bool Paused
	{
		get
		{
			return ! UtilsMonoSingleton<TDPlayerPrefsTimer>.Instance.enabled;
		}
		set
		{
			UtilsMonoSingleton<TDPlayerPrefsTimer>.Instance.enabled = ! value;
		}
	}

	public override void Init()
	{
	}

	private void Update()
	{
		// Saves only after more than one second has passed since a change, so a burst of sets
		// produces one file write.
		if (TDPlayerPrefs.SecondsSinceLastUnsavedChange > 1.0f)
			TDPlayerPrefs.Save();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			TDPlayerPrefs.uploadToCloudRequired = true;
			TDPlayerPrefs.Store.UploadIfChanged();

			// safety save unsaved changes
			if(TDPlayerPrefs.dataNotUploaded || TDPlayerPrefs.ContainsUnsavedChanges)
			{
				TDPlayerPrefs.DoSave();
			}
		}
	}

	/// <summary>
	/// Losing focus is handled like a pause, so the same save runs when the game goes to the
	/// background.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		OnApplicationPause(!focus);
	}
}
