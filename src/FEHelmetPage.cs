/*
 * One page of the helmet gallery carousel: a row of FEHelmet tiles below it. When the carousel
 * gives the page a page number it fills the tiles with the helmets at that number times the tile
 * count onwards, from the FEHelmets screen held in the carousel's userData.
 */
using UnityEngine;

public class FEHelmetPage : MonoBehaviour
{
	/// <summary>
	/// The carousel this page belongs to, known once it has been set up.
	/// </summary>
	public UIPages pages;
	/// <summary>
	/// The page number shown.
	/// </summary>
	public int curIndex;

	FEHelmet[] tiles;

	/// <summary>
	/// Finds the tiles, inactive ones included, since tiles without a helmet hide themselves.
	/// </summary>
	public void Init()
	{
		if (tiles == null)
		{
			tiles = GetComponentsInChildren<FEHelmet>(true);
		}
	}

	/// <summary>
	/// Never below 1, so a page without tiles still counts as holding one helmet and the page
	/// count stays defined.
	/// </summary>
	public int NumHelmetsPerPage
	{
		get
		{
			Init();
			return Mathf.Max(1, tiles.Length);
		}
	}

	void OnSetUpPage(UIPages.SetupPage setupPage)
	{
		pages = setupPage.pages;
		curIndex = setupPage.page;
		FEHelmets helmetsScreen = pages.userData as FEHelmets;
		if (helmetsScreen == null)
		{
			return;
		}
		Init();
		int first = curIndex * NumHelmetsPerPage;
		for (int i = 0; i < tiles.Length; ++i)
		{
			// GetHelmet gives null past the end, which hides the tile.
			tiles[i].Setup(helmetsScreen.GetHelmet(first + i), helmetsScreen, this);
		}
	}
}
