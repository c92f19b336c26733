/*
 * Checks the saved-preferences store in four areas. It tests how each sync rule decides between
 * two writes to a key, and that versions survive a save and reload. It also checks that a save
 * damaged on disk is recovered from its .bak copy, and that the in-game check component logs
 * success for ints, floats and strings. The first test uses a fresh TDPlayerPrefsStore of its own;
 * the others go through the shared TDPlayerPrefs and run isolated.
 */
using System.IO;
using Xunit;

public class SaveTests
{
	[Fact]
	public void SyncRulesDecideWhichWriteWins()
	{
		TDPlayerPrefsStore store = new TDPlayerPrefsStore();
		store.SetInt("Best", 10, TDPlayerPrefsSyncType.Largest);
		store.SetInt("Best", 7, TDPlayerPrefsSyncType.Largest);
		Assert.Equal(10, store.GetInt("Best"));
		// A plain write keeps the key's rule.
		store.SetInt("Best", 8);
		Assert.Equal(10, store.GetInt("Best"));

		store.SetFloat("Time", 30f, TDPlayerPrefsSyncType.Smallest);
		store.SetFloat("Time", 31f, TDPlayerPrefsSyncType.Smallest);
		Assert.Equal(30f, store.GetFloat("Time"));

		store.SetInt("Coins", 500, TDPlayerPrefsSyncType.LargestVersioned, 1);
		store.SetInt("Coins", 200, TDPlayerPrefsSyncType.LargestVersioned, 2);
		store.SetInt("Coins", 100, TDPlayerPrefsSyncType.LargestVersioned, 2);
		// LargestVersioned compares versions first: version 2 beats version 1 even though 200 <
		// 500, and within version 2 the larger 200 stays over 100.
		Assert.Equal(200, store.GetInt("Coins"));
		Assert.Equal(2, store.GetVersion("Coins"));
		// Saved and loaded again, the key keeps its version, so an older one is still refused.
		MemoryStream saved = new MemoryStream();
		store.GetData(new BinaryWriter(saved));
		TDPlayerPrefsStore loaded = new TDPlayerPrefsStore();
		// GetData writes the whole store and DecodeData reads it into an empty one, so only what
		// was serialized can refuse the version-1 write.
		loaded.DecodeData(new BinaryReader(new MemoryStream(saved.ToArray())));
		loaded.SetInt("Coins", 150, TDPlayerPrefsSyncType.LargestVersioned, 1);
		Assert.Equal(200, loaded.GetInt("Coins"));

		// MostRecent and Local take the last write, smaller or not; a write under another rule
		// than the key's is dropped.
		store.SetInt("Bike", 3, TDPlayerPrefsSyncType.MostRecent);
		store.SetInt("Bike", 1, TDPlayerPrefsSyncType.MostRecent);
		Assert.Equal(1, store.GetInt("Bike"));
		store.SetInt("Seen", 3);
		store.SetInt("Seen", 1);
		Assert.Equal(1, store.GetInt("Seen"));
		store.SetInt("Best", 1, TDPlayerPrefsSyncType.Smallest);
		Assert.Equal(10, store.GetInt("Best"));
	}

	[Fact]
	public void ADamagedSaveIsRecoveredFromItsBackup()
	{
		if (Isolated.Run(this)) return;
		TDPlayerPrefs.SetInt("Stars", 4);
		TDPlayerPrefs.Save();
		byte[] saved = File.ReadAllBytes(TDPlayerPrefs.filename);
		// Flipping every bit of the last byte damages the main file while its backup stays as
		// written.
		saved[saved.Length - 1] ^= 0xff;
		File.WriteAllBytes(TDPlayerPrefs.filename, saved);

		// Clearing memory first means the 4 can only come from disk; after the load, the main file
		// has been rewritten from the backup byte for byte.
		TDPlayerPrefs.Store.DeleteAll();
		TDPlayerPrefs.DoLoad();
		Assert.Equal(4, TDPlayerPrefs.GetInt("Stars"));
		Assert.Equal(File.ReadAllBytes(TDPlayerPrefs.filename + ".bak"), File.ReadAllBytes(TDPlayerPrefs.filename));
	}

	[Fact]
	public void TheSaveChecksRunAsAComponentAndPass()
	{
		if (Isolated.Run(this)) return;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		Play.Run("send PrefsTest Start");
		foreach (string type in new[] { "Int32", "Single", "String" })
			Assert.Contains("All tests for type System." + type + " completed succesfully", log.ToString());
		// Any logged Error fails the test, even when all three success lines appear.
		Assert.DoesNotContain("Error", log.ToString());
	}
}
