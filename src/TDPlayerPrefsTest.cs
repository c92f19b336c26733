/*
 * Checks at Start that TDPlayerPrefs behaves like Unity's PlayerPrefs for int, float and string
 * values, then logs timings for setting, getting and saving about ten thousand keys in each. Test
 * drives the checks through the Set, Get and Delete wrappers, which call both stores, capture any
 * exception from each and pass both outcomes to CompareResults. A mismatch throws TestException,
 * which Test catches and logs, ending that type's run. Test also saves, clears and reloads
 * TDPlayerPrefs from its file, and corrupts the main and ".bak" files to see what a reload
 * recovers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class TDPlayerPrefsTest : MonoBehaviour
{
    /// <summary>
    /// Test catches only this type; any other exception, including one rethrown by CompareResults,
    /// propagates out of Test and Start.
    /// </summary>
    [Serializable]
    public class TestException : Exception
    {
        public TestException() {}
        public TestException(string message) : base(message) {}
        public TestException(string message, Exception inner) : base(message, inner) {}
        protected TestException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    void Start()
    {
        // Both stores start empty so keys left from earlier runs cannot satisfy the HasKey and
        // value checks.
        PlayerPrefs.DeleteAll();
        TDPlayerPrefs.DeleteAll();
        // Check for correct operation with known values
        Test(new int[] { 1, 2, 3, 4, 5, UnityEngine.Random.Range(10, 100) }, 0);
        Test(new float[] { 1.1f, 2.2f, 3.3f, 4.4f, 5.5f, UnityEngine.Random.Range(10f, 100f) }, 0);
        Test(new string[] { "One", "Two", "Three", "Four", "Five" }, String.Empty);

        // Time set, get and save against PlayerPrefs:
        int loop = 10000;
        List<string> keys = new List<string>();
        // Builds loop unique random keys of (i % 32) + 4 characters with codes 48 to 89; every
        // eighth key gets the CommonStart prefix, so some keys share a long leading run.
        for (int i = 0; i < loop; i++)
        {
            string key = System.String.Empty;
            // A duplicate is not discarded: the next pass appends more characters to it (and
            // prefixes it again for every eighth key) until it is unique.
            while (key.Length <= 0 || keys.Contains(key))
            {
                for (int j = (i % 32) + 4; j > 0; j--)
                    key += (char)UnityEngine.Random.Range(48, 90);
                if ((i%8)==7)
                    key = "CommonStart" + key;
            }
            keys.Add(key);
        }

        // Clears the stores again so the timings below start from empty data rather than from the
        // keys Test left.
        PlayerPrefs.DeleteAll();
        TDPlayerPrefs.DeleteAll();
        DateTime start = System.DateTime.Now;
        TimeSpan time;

        // Steps by three over keys 0 to 9998 (3333 rounds): key i holds an int, key i + 1 a float,
        // and key i + 2 a string whose value is the text of key i + 1.
        for (int i = 0; i < loop-3; i += 3)
        {
            PlayerPrefs.SetInt(keys[i], i);
            PlayerPrefs.SetFloat(keys[i + 1], i + 1);
            PlayerPrefs.SetString(keys[i + 2], keys[i + 1]);
        }
        time = System.DateTime.Now - start;
        Debug.Log("PlayerPrefs Set:" + time.TotalMilliseconds);

        start = System.DateTime.Now;
        for (int i = 0; i < loop - 3; i += 3)
        {
            PlayerPrefs.GetInt(keys[i]);
            PlayerPrefs.GetFloat(keys[i + 1]);
            PlayerPrefs.GetString(keys[i + 2]);
        }
        time = System.DateTime.Now - start;
        Debug.Log("PlayerPrefs Get:" + time.TotalMilliseconds);

        start = System.DateTime.Now;
        PlayerPrefs.Save();
        time = System.DateTime.Now - start;
        Debug.Log("PlayerPrefs Save:" + time.TotalMilliseconds);

        start = System.DateTime.Now;
        // Same keys, values and order as the PlayerPrefs pass, so both timings cover identical
        // work.
        for (int i = 0; i < loop - 3; i += 3)
        {
            TDPlayerPrefs.SetInt(keys[i], i);
            TDPlayerPrefs.SetFloat(keys[i + 1], i + 1);
            TDPlayerPrefs.SetString(keys[i + 2], keys[i + 1]);
        }
        time = System.DateTime.Now - start;
        Debug.Log("TDPlayerPrefs Set:" + time.TotalMilliseconds);

        start = System.DateTime.Now;
        for (int i = 0; i < loop - 3; i += 3)
        {
            TDPlayerPrefs.GetInt(keys[i]);
            TDPlayerPrefs.GetFloat(keys[i + 1]);
            TDPlayerPrefs.GetString(keys[i + 2]);
        }
        time = System.DateTime.Now - start;
        Debug.Log("TDPlayerPrefs Get:" + time.TotalMilliseconds);

        start = System.DateTime.Now;
        TDPlayerPrefs.DoSave();
        time = System.DateTime.Now - start;
        Debug.Log("TDPlayerPrefs Save:" + time.TotalMilliseconds);
    }

    /// <summary>
    /// Runs every check for one value type. Keys are the type's nice name followed by the value,
    /// e.g. Int3 or StringOne, so values must be distinct to give distinct keys, and at least two
    /// are needed. It returns true whenever it returns; a failed check shows only as a logged
    /// error.
    /// </summary>
    bool Test<T>(T[] values, T defaultValue) where T : IComparable
    {
        string niceName = GetNiceName<T>();
        try
        {
            // Check for the default value on non existant values
            if (Get("NonExistantKey", values[0]).CompareTo(values[0]) != 0)
                throw new TestException("Failed: Check of default value (part 1)");

            // values[0] and values[1] serve as defaults for a key never set, so a store that
            // returns anything else, or two stores that disagree, fail here.
            if (Get("NonExistantKey", values[1]).CompareTo(values[1]) != 0)
                throw new TestException("Failed: Check of default value (part 2)");

            // Put values in using a standard nice key prefix
            for (int i = 0; i < values.Length; i++)
                Set(niceName + values[i], values[i]);

            // Take values out and check their values and that the default value is not returned
            for (int i = 0; i < values.Length; i++)
            {
                // defaultValue (0 or empty) differs from every test value, so a store that lost
                // the key would return it and fail the comparison.
                T result = Get(niceName + values[i], defaultValue);
                if (result.CompareTo(values[i]) != 0)
                    throw new TestException("Failed: Check of key " + niceName + i);
            }

            // Check that hasKey works as it should and that select keys can be deleted
            List<T> valuesLeft = new List<T>(values);
            while (valuesLeft.Count > 0)
            {
                // Deletes the middle remaining value on each pass: six values give indices 3, 2,
                // 2, 1, 1, 0. After each delete every remaining key is reread to confirm that only
                // the chosen key went.
                int remove = valuesLeft.Count / 2;

                if ( !PlayerPrefs.HasKey(niceName + valuesLeft[remove] ))
                    throw new TestException("Failed: PlayerPrefs missing key " + niceName + valuesLeft[remove] );

                if ( !TDPlayerPrefs.HasKey(niceName + valuesLeft[remove] ))
                    throw new TestException("Failed: TDPlayerPrefs missing key " + niceName + valuesLeft[remove]);

                Delete(niceName + valuesLeft[remove] );

                if (PlayerPrefs.HasKey(niceName + valuesLeft[remove]))
                    throw new TestException("Failed: PlayerPrefs failed to delete key");

                if (TDPlayerPrefs.HasKey(niceName + valuesLeft[remove]))
                    throw new TestException("Failed: TDPlayerPrefs failed to delete key" );

                valuesLeft.RemoveAt(remove);

                for (int i = 0; i < valuesLeft.Count; i++)
                {
                    T result = Get(niceName + valuesLeft[i], defaultValue);
                    if (result.CompareTo(valuesLeft[i]) != 0)
                        throw new TestException("Failed: Check of key " + niceName + valuesLeft[i]);
                }
            }

            // Put a set of values back into both prefs
            for (int i = 0; i < values.Length; i++)
                Set(niceName + values[i], values[i]);

            // The values are written by DoSave before both stores are cleared, so the check after
            // DoLoad tests reading back what DoSave wrote.
            TDPlayerPrefs.DoSave();

            PlayerPrefs.DeleteAll();
            TDPlayerPrefs.DeleteAll();

            // Check they no longer exist
            CheckValuesNoLongerExist(values);

            // Check we can reload from the native version...
            TDPlayerPrefs.DoLoad();

            // Check those values exist in TDPlayerPrefs
            CheckValuesInTDPPOnly(values, defaultValue);

            // Corrupt main data file
            TDPlayerPrefs.DeleteAll();

            // Only the main file is damaged here, and the check after DoLoad expects every value
            // to be read back anyway.
            CorruptFile(TDPlayerPrefs.filename);

            // Try to re-open that data.
            TDPlayerPrefs.DoLoad();

            CheckValuesInTDPPOnly(values, defaultValue);

            // Corrupt main data file
            TDPlayerPrefs.DeleteAll();

            // This time the main and ".bak" files are both damaged, and the check after the reload
            // expects no value to be present.
            CorruptFile(TDPlayerPrefs.filename);

            // Corrupt backup file
            CorruptFile(TDPlayerPrefs.filename + ".bak");

            // Try to re-open that data.
            TDPlayerPrefs.DoLoad();

            // Check none of the data got into TDPlayerPrefs
            CheckValuesNoLongerExist(values);

            Debug.Log("All tests for type " + typeof(T) + " completed succesfully");
        }
        catch (TestException e)
        {
            Debug.LogError(e.Message);
        }
        return true;
    }

    /// <summary>
    /// Adds one to the middle byte (255 wraps to 0 through the byte cast), so the length stays the
    /// same but the content changes; an empty file throws IndexOutOfRangeException at the index.
    /// </summary>
    void CorruptFile( string path )
    {
        byte[] data = File.ReadAllBytes(path);

        // corrupt a byte in the middle of the file
        data[data.Length / 2] = (byte)(data[data.Length / 2] + 1);

        File.WriteAllBytes(path, data);
    }

    /// <summary>
    /// Reads through TDPlayerPrefs alone because PlayerPrefs was cleared, and a comparing Get would
    /// report that difference as a failure.
    /// </summary>
    void CheckValuesInTDPPOnly<T>(T[] values, T defaultValue) where T : IComparable
    {
        string niceName = GetNiceName<T>();
        for (int i = 0; i < values.Length; i++)
        {
            T result = GetTDPPOnly(niceName + values[i], defaultValue);
            if (result.CompareTo(values[i]) != 0)
                throw new TestException("Failed: Check of loaded key " + niceName + i);

        }
    }

    /// <summary>
    /// Checks HasKey on both stores for every value's key and throws at the first key still
    /// present.
    /// </summary>
    void CheckValuesNoLongerExist<T>(T[] values) where T : IComparable
    {
        string niceName = GetNiceName<T>();
        for (int i = 0; i < values.Length; i++)
        {
            if (PlayerPrefs.HasKey(niceName + values[i]))
                throw new TestException("Failed: PlayerPrefs.DeleteAll failed to delete key " + niceName + values[i]);

            if (TDPlayerPrefs.HasKey(niceName + values[i]))
                throw new TestException("Failed: TDPlayerPrefs.DeleteAll failed to delete key " + niceName + values[i]);
        }
    }

    /// <summary>
    /// Every type other than int and float maps to "String"; the name prefixes keys and labels
    /// calls in messages.
    /// </summary>
    string GetNiceName<T>()
    {
        if (typeof(T) == typeof(int))
            return "Int";
        else if (typeof(T) == typeof(float))
            return "Float";
        else
            return "String";

    }

    /// <summary>
    /// Reads key from both stores with the getter that matches T; the (T)(object) casts unbox, so T
    /// must be exactly int or float on those branches. CompareResults throws on any difference and
    /// rethrows when both stores throw, so the return runs only when the stores agree, and it
    /// yields the TDPlayerPrefs value.
    /// </summary>
    T Get<T>(string key, T defaultValue) where T : IComparable
    {
        Exception ppException = null;
        Exception tdException = null;
        object ppRes = null;
        object tdRes = null;
        // Get from both prefs and check they are both the same (catch exceptions and check that the same type are triggered)
        try
        {
            if (typeof(T) == typeof(int))
                ppRes = PlayerPrefs.GetInt(key, (int)(object)defaultValue);
            else if (typeof(T) == typeof(float))
                ppRes = PlayerPrefs.GetFloat(key, (float)(object)defaultValue);
            else
                ppRes = PlayerPrefs.GetString(key, (string)(object)defaultValue);
        }
        catch (Exception e)
        {
            ppException = e;
        }
        try
        {
            if (typeof(T) == typeof(int))
                tdRes = TDPlayerPrefs.GetInt(key, (int)(object)defaultValue);
            else if (typeof(T) == typeof(float))
                tdRes = TDPlayerPrefs.GetFloat(key, (float)(object)defaultValue);
            else
                tdRes = TDPlayerPrefs.GetString(key, (string)(object)defaultValue);
        }
        catch (Exception e)
        {
            tdException = e;
        }

        string call = "Get" + GetNiceName<T>() + "(\"" + key + "\")";

        CompareResults<T>(call, ppException, tdException, ppRes, tdRes);
        return (T)tdRes;
    }
    /// <summary>
    /// Same type dispatch as Get, but it reads only TDPlayerPrefs and compares nothing.
    /// </summary>
    T GetTDPPOnly<T>(string key, T defaultValue) where T : IComparable
    {
        object tdRes = null;
        if (typeof(T) == typeof(int))
            tdRes = TDPlayerPrefs.GetInt(key, (int)(object)defaultValue);
        else if (typeof(T) == typeof(float))
            tdRes = TDPlayerPrefs.GetFloat(key, (float)(object)defaultValue);
        else
            tdRes = TDPlayerPrefs.GetString(key, (string)(object)defaultValue);
        return (T)tdRes;
    }

    /// <summary>
    /// Passes setValue as both results, so CompareResults checks only that the two stores both
    /// threw or both did not.
    /// </summary>
    void Set<T>(string key, T setValue) where T : IComparable
    {
        Exception ppException = null;
        Exception tdException = null;
        // Set in both prefs and check they are both the same (catch exceptions and check that the same type are triggered)
        try
        {
            if (typeof(T) == typeof(int))
                PlayerPrefs.SetInt(key, (int)(object)setValue);
            else if (typeof(T) == typeof(float))
                PlayerPrefs.SetFloat(key, (float)(object)setValue);
            else
                PlayerPrefs.SetString(key, (string)(object)setValue);
        }
        catch (Exception e)
        {
            ppException = e;
        }
        try
        {
            if (typeof(T) == typeof(int))
                TDPlayerPrefs.SetInt(key, (int)(object)setValue);
            else if (typeof(T) == typeof(float))
                TDPlayerPrefs.SetFloat(key, (float)(object)setValue);
            else
                TDPlayerPrefs.SetString(key, (string)(object)setValue);
        }
        catch (Exception e)
        {
            tdException = e;
        }

        string call = "Set" + GetNiceName<T>() + "(\"" + key + "\")";

        CompareResults< T >(call, ppException, tdException, setValue, setValue);
    }


    void Delete(string key)
    {
        Exception ppException = null;
        Exception tdException = null;
        // Delete in both prefs and check they are both the same (catch exceptions and check that the same type are triggered)
        try
        {
            PlayerPrefs.DeleteKey(key);
        }
        catch (Exception e)
        {
            ppException = e;
        }
        try
        {
            TDPlayerPrefs.DeleteKey(key);
        }
        catch (Exception e)
        {
            tdException = e;
        }

        string call = "DeleteKey(\"" + key + "\")";

        // Int is just an arbitrary choice for testing void property...
        CompareResults<int>(call, ppException, tdException, 0, 0);
    }

    /// <summary>
    /// Cases are checked in order. If neither store threw, the values must both be null or compare
    /// equal as T. If exactly one threw, a TestException names the store that did not. If both
    /// threw, the messages and types are logged and the TDPlayerPrefs exception is rethrown, which
    /// is a TestException only if that store threw one.
    /// </summary>
    void CompareResults< T >(string call, Exception ppException, Exception tdException, object ppValue, object tdValue) where T : IComparable
    {
        // Now compare and if they are the same then keep 
        if (ppException == null && tdException == null)
        {
            if (ppValue == null)
            {
                if (tdValue == null)
                    return;

                throw new TestException("PlayerPrefs." + call + " returned null but TDPlayerPrefs returned " + tdValue);
            }
            else
            {
                if (tdValue == null)
                    throw new TestException("TDPlayerPrefs." + call + " returned null but PlayerPrefs returned " + ppValue);

                // Unboxing casts, so both values must be boxed T; callers pass store results of
                // T's type, or 0 for the int used by Delete.
                if (((T)ppValue).CompareTo(((T)tdValue)) == 0)
                    return;

                throw new TestException("PlayerPrefs." + call + " returned " + ppValue + " but TDPlayerPrefs returned " + tdValue);
            }
        }
        else if (ppException == null)
            throw new TestException("PlayerPrefs." + call + " returned " + ppValue + " but TDPlayerPrefs returned exception " + tdException);
        else if (tdException == null)
            throw new TestException("TDPlayerPrefs." + call + " returned " + tdValue + " but PlayerPrefs returned exception " + ppException);

        // Both caused an exception
        Debug.LogWarning("TDPlayerPrefs." + call + " returned exception " + tdException);
        Debug.LogWarning("PlayerPrefs." + call + " returned exception " + ppException);
        Debug.LogWarning("TDPlayerPrefs." + call + " returned exception " + tdException.GetType().ToString());
        Debug.LogWarning("PlayerPrefs." + call + " returned exception " + ppException.GetType().ToString());
        // Rethrow (but in the tdPlayerPref exception)
        throw tdException;
    }



}
