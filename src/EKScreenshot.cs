/*
 * Renders one frame of a second camera into an owned render texture that a material displays, each
 * time this object is enabled. Enabling copies the game camera's zoom and background, requests a
 * replay thumbnail and notifies onTakeSnapshot listeners. A coroutine then deactivates the object
 * at the end of that frame, so each activation captures once.
 */
using System;
using System.Collections;
using UnityEngine;

public class EKScreenshot : MonoBehaviour
{
	public Vector2 size;

	public float referenceScreenHeight;

	public Camera gameCam;

	private Vector2 scaledSize;

	public Vector2 texturePercent;

	public Material material;

	private Camera ssCam;

	private RenderTexture tex;

	public static Action onTakeSnapshot;

	private void Awake()
	{
		ClaimTex();
	}

	private void ClaimTex()
	{
		if (tex == null)
		{
			tex = new RenderTexture((int)size.x, (int)size.y, 16);
			tex.mipMapBias = 0f;
			material.mainTexture = tex;
			ssCam = GetComponent<Camera>();
			ssCam.targetTexture = tex;
			ssCam.aspect = size.x / size.y;
		}
	}

	private void OnDestroy()
	{
		if (tex != null)
		{
			if (ssCam != null)
			{
				// Detached first so the camera no longer targets the texture being released.
				ssCam.targetTexture = null;
			}
			tex.Release();
			Destroy(tex);
			tex = null;
		}
	}

	private void OnEnable()
	{
		ssCam.orthographicSize = gameCam.orthographicSize;
		Color backgroundColor = gameCam.backgroundColor;
		// Alpha forced to 1 so the captured background is opaque.
		backgroundColor.a = 1f;
		ssCam.backgroundColor = backgroundColor;
		VideoReplay.TakeThumbnail();
		StartCoroutine(DisableAfterRender());
		if (onTakeSnapshot != null)
		{
			onTakeSnapshot();
		}
	}

	private IEnumerator DisableAfterRender()
	{
		yield return new WaitForEndOfFrame();
		base.gameObject.SetActive(false);
	}
}
