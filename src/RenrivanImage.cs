/*
 * Reference-counted image cache that loads on demand, with one shared entry per file name. Get
 * adds a reference and queues a load if needed; RenrivanImageManager loads queued entries one at a time
 * and reports back through LoadFinished, which then starts the next load. Each entry sits in the
 * static list that matches its state, and the State setter keeps list and state in step. Entries
 * left without references become LoadedAndUnused, and GarbageCollect, run on every IncRef, unloads
 * them once they are too old or the cache is too full.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenrivanImage
{
	private Texture2D texture;
	private bool createSprite;
	private Sprite sprite;
	private int references;
	public int inUse;
	public float lastUsed;

	private string fileName;
	public System.Action onStateChange;

	public enum States {
		Unloaded,
		Queued,
		Loading,
		Loaded,
		Failed,
		LoadedAndUnused
	};

	private States state;
	
	/// <summary>
	/// Registers the new entry in texturesByName; an empty name fails at once and is never queued.
	/// </summary>
	private RenrivanImage(string name)
	{
		fileName = name;
		if (name == null || name.Length == 0)
			State = States.Failed;
		else
			State = States.Queued;
		texturesByName.Add(name, this);
	}
	
	private static List<RenrivanImage> unloaded = new List<RenrivanImage>();
	private static List<RenrivanImage> queued = new List<RenrivanImage>();
	private static List<RenrivanImage> loading = new List<RenrivanImage>();
	private static List<RenrivanImage> loaded = new List<RenrivanImage>();
	private static List<RenrivanImage> failed = new List<RenrivanImage>();
	private static List<RenrivanImage> loadedAndUnused = new List<RenrivanImage>();
	private static Dictionary<string, RenrivanImage> texturesByName = new Dictionary<string, RenrivanImage>();

	// Garbage collection
	private static int maxSimultaneousLoads = 1;
	/// <summary>
	/// Cap on loaded, unused, loading and queued entries counted together; discardAfter is the
	/// number of real-time seconds an unused image may stay loaded.
	/// </summary>
	private static int maxLoadedTextures = 5;
	private static float discardAfter = 10;

	public Texture2D Texture
	{
		get
		{
			return texture;
		}
	}


	public Sprite Sprite
	{
		get
		{
			return 	sprite;
		}
	}
	

	/// <summary>
	/// A repeat request can turn on sprite creation and builds the sprite at once if the texture is
	/// already there. It also re-queues an unloaded entry; the load starts only while nothing else
	/// is loading.
	/// </summary>
	public static RenrivanImage Get(string name, bool createSprite = true)
	{
		RenrivanImage g;
		
		if (texturesByName.ContainsKey(name))
		{
			g = texturesByName[name];
			g.createSprite |= createSprite;
			if (createSprite && g.sprite == null && (g.State == States.Loaded || g.State == States.LoadedAndUnused))
				g.CreateSprite();
			if (g.State == States.Unloaded)
				g.State = string.IsNullOrEmpty(g.fileName) ? States.Failed : States.Queued;
		} 
		else
		{
			g = new RenrivanImage(name);
			g.createSprite = createSprite;
		}
		g.IncRef();

		if (g.State == States.Queued)
			ProcessLoadingQueue();

		return g;
	}

	private void AddToStateList()
	{
		switch (State)
		{
		// Entering Unloaded destroys the texture and sprite, so every eviction frees its memory
		// here.
		case States.Unloaded:
			unloaded.Add(this);
			DiscardTexture();
			break;
		case States.Queued:
			queued.Add(this);
			break;
		case States.Loading:
			loading.Add(this);
			break;
		case States.Loaded:
			loaded.Add(this);
			break;
		case States.Failed:
			failed.Add(this);
			break;
		case States.LoadedAndUnused:
			loadedAndUnused.Add(this);
			break;
		}
	}

	private void RemoveFromStateList()
	{
		switch (State)
		{
		case States.Unloaded:
			unloaded.Remove(this);
			break;
		case States.Queued:
			queued.Remove(this);
			break;
		case States.Loading:
			loading.Remove(this);
			break;
		case States.Loaded:
			loaded.Remove(this);
			break;
		case States.Failed:
			failed.Remove(this);
			break;
		case States.LoadedAndUnused:
			loadedAndUnused.Remove(this);
			break;
		}
	}

	private static void ProcessLoadingQueue()
	{
		if (queued.Count > 0 && loading.Count < maxSimultaneousLoads)
		{
			RenrivanImageManager.LoadASync(queued[0]);
		}
	}

	public void IncRef()
	{
		if (references++ == 0 && State == States.LoadedAndUnused)
			State = States.Loaded;
		GarbageCollect();
	}
		
	public string FileName
	{
		get { return fileName; }
	}

	public States State
	{
		get
		{
			return state;
		}
		
		// Moves the entry to its new state list before notifying listeners; setting the same state
		// does nothing and fires no event.
		internal set
		{
			if (state != value)
			{
				RemoveFromStateList();
				state = value;
				AddToStateList();

				if (onStateChange != null)
					onStateChange();
			}
		}
	}
	
	/// <summary>
	/// With no references left, a loaded image goes straight to LoadedAndUnused and a failed one to
	/// Unloaded, so a later Get retries it; a referenced failure stays Failed.
	/// </summary>
	internal void LoadFinished(Texture2D t2d)
	{
		if (t2d != null)
		{
			texture = t2d;
			if (createSprite)
				CreateSprite();
			if (references <= 0)
				State = States.LoadedAndUnused;
			else
				State = States.Loaded;
		}
		else
		{
			if (references <= 0)
				State = States.Unloaded;
			else
				State = States.Failed;
		}
		ProcessLoadingQueue();
	}

	private void CreateSprite()
	{
		sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// z holds the old count, so the state changes only on a real drop to zero; further calls at
	/// zero just refresh lastUsed. A Queued entry leaves the queue, while a Loading one is settled
	/// later by LoadFinished.
	/// </summary>
	public void DecRef()
	{
		int z = references;
		if (--references <= 0)
		{
			references = 0;
			lastUsed = Time.realtimeSinceStartup;
			if (z > 0)
			{
				if (State == States.Loaded)
					State = States.LoadedAndUnused;
				else if (State == States.Queued || State == States.Failed)
					State = States.Unloaded;
			}
		}
	}

	public void GarbageCollect()
	{
		// Start at the least recently used and clean out anything that's been  more than discardAfter seconds since used
		for (int i = 0; i < loadedAndUnused.Count; i++)
		{
			// While, not if: unloading removes the item at i, which moves the next one into that
			// index.
			while (i < loadedAndUnused.Count && Time.realtimeSinceStartup - loadedAndUnused[i].lastUsed > discardAfter)
			{
				RenrivanImage tex = loadedAndUnused[i];
				tex.State = States.Unloaded; // This will implicity remove from the loadedAndUnused list.
			}
		}

		// Ok finally see if we're out of bounds still and delete a few more (otherwise we might instantly reload)
		while (loadedAndUnused.Count + loaded.Count + loading.Count + queued.Count > maxLoadedTextures && loadedAndUnused.Count > 0)
		{
			// Lists are appended in order of state change, so index 0 has been unused longest;
			// with 3 loaded and 4 unused (7 > 5), two are evicted.
			RenrivanImage tex = loadedAndUnused[0];
			tex.State = States.Unloaded;
		}
	}

	private void DiscardTexture()
	{
		if (sprite != null)
		{
			UnityEngine.Object.Destroy(sprite);
			sprite = null;
		}
		if (texture != null)
		{
			UnityEngine.Object.Destroy(texture);
			texture = null;
		}
	}
}
