/*
 * Singleton that runs RenrivanImage loads as coroutines and hands each result back through
 * LoadFinished, keeping blocking steps spaced apart.
 */
using UnityEngine;
using System.Collections;

public class RenrivanImageManager : UtilsMonoSingleton<RenrivanImageManager>
{
	public static void LoadASync(RenrivanImage t)
	{
		RenrivanImageManager m = RenrivanImageManager.Instance;
		m.StartCoroutine(m.DoLoadASync(t));
	}

	public override void Init()
	{	
	}

	float lastBlockingAction = 0;
	float pauseBetweenBlocks = 0.5f;
	/// <summary>
	/// Marks the entry Loading before the first yield, so ProcessLoadingQueue sees the slot as
	/// taken. Blocking steps are kept at least pauseBetweenBlocks apart, so 0.2 s after the last
	/// one it waits 0.3 s.
	/// </summary>
	private IEnumerator DoLoadASync(RenrivanImage t)
	{
		if (t.State != RenrivanImage.States.Queued)
		{
			Debug.LogError("This should not occur!");
			yield break;
		}

		t.State = RenrivanImage.States.Loading;
		float pause = Time.realtimeSinceStartup - lastBlockingAction;
		if (pause < pauseBetweenBlocks)
			yield return new WaitForSeconds(pauseBetweenBlocks - pause);

		Texture2D t2d = null;
		// A leading ':' reads "<rest>.bytes" from StreamingAssets and decodes it as a texture;
		// other names go through Resources, where an asset that is not a texture gives null and
		// counts as a failed load.
		if (t.FileName[0] == ':')
		{
			string streamingUrl = "file://" + Application.streamingAssetsPath + "/" + t.FileName.Substring(1) + ".bytes";
			WWW www = new WWW(streamingUrl);
			yield return www;

			pause = Time.realtimeSinceStartup - lastBlockingAction;
			if (pause < pauseBetweenBlocks)
				yield return new WaitForSeconds(pauseBetweenBlocks - pause);

			if (string.IsNullOrEmpty(www.error))
				t2d = www.texture;
			www.Dispose();
			lastBlockingAction = Time.realtimeSinceStartup;
		}
		else
		{
            ResourceRequest request = Resources.LoadAsync<Texture2D>(t.FileName);

            yield return request;

            t2d = request.asset as Texture2D;

            lastBlockingAction = Time.realtimeSinceStartup;
        }
		t.LoadFinished(t2d);
	}
}
