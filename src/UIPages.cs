/*
 * A paged carousel. A few page objects (pages) show a window of numPages logical pages around the
 * scroll position curPage, each placed autopopulateDelta times its distance from curPage away from
 * where the first page object started. Page objects are reused as the window moves, and each one
 * is sent OnSetUpPage(SetupPage) whenever it is given another page, so it fills itself from the
 * owner's userData; objects with no page to show are deactivated. SetScrollPos jumps, ScrollTo
 * eases over scrollTime, IncDecPage steps one page while interactable, and every move raises
 * onSetScrollPos with the fractional position so screens can blend between two pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPages : MonoBehaviour
{
	/// <summary>
	/// Sent with OnSetUpPage: the carousel, and the logical page the receiving object now shows.
	/// </summary>
	public class SetupPage
	{
		public UIPages pages;
		public int page;
	}

	/// <summary>
	/// The page objects. Left empty, the children of this object are used.
	/// </summary>
	public List<GameObject> pages = new List<GameObject>();
	/// <summary>
	/// When above the number of page objects, copies of the first are made up to this many.
	/// </summary>
	public int autopopulate;
	public Vector3 autopopulateDelta = new Vector3(1536f, 0f, 0f);
	public float scrollTime = 0.3f;

	/// <summary>
	/// Whatever the owning screen wants its pages to read in OnSetUpPage.
	/// </summary>
	[NonSerialized] public object userData;
	/// <summary>
	/// False blocks paging by the player (IncDecPage); the screen can still scroll.
	/// </summary>
	[NonSerialized] public bool interactable = true;

	public event Action<UIPages, float> onSetScrollPos;

	int pageCount;
	float scrollPos;
	/// <summary>
	/// The logical page each page object shows, -1 for none.
	/// </summary>
	int[] shownPage;
	Vector3 origin;
	bool haveOrigin;
	bool scrolling;
	float scrollFrom;
	float scrollTarget;
	float scrollElapsed;

	public int numPages
	{
		get { return pageCount; }
		set
		{
			pageCount = Mathf.Max(0, value);
			LayoutPages();
		}
	}

	/// <summary>
	/// The scroll position in pages; fractional while scrolling.
	/// </summary>
	public float curPage
	{
		get { return scrollPos; }
	}

	void Awake()
	{
		Setup();
	}

	/// <summary>
	/// Runs on first need, so page objects given after the component was added are still found.
	/// </summary>
	bool Setup()
	{
		if (shownPage != null && shownPage.Length == pages.Count)
		{
			return shownPage.Length > 0;
		}
		if (pages.Count == 0)
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				pages.Add(transform.GetChild(i).gameObject);
			}
		}
		if (pages.Count == 0)
		{
			return false;
		}
		// Taken once: later the first object has been moved by the layout.
		if (!haveOrigin)
		{
			origin = pages[0].transform.localPosition;
			haveOrigin = true;
		}
		while (pages.Count < autopopulate)
		{
			GameObject copy = (GameObject)Instantiate(pages[0]);
			copy.name = pages[0].name + pages.Count;
			copy.transform.SetParent(pages[0].transform.parent, false);
			pages.Add(copy);
		}
		shownPage = new int[pages.Count];
		for (int i = 0; i < shownPage.Length; ++i)
		{
			shownPage[i] = -1;
		}
		return true;
	}

	/// <summary>
	/// Jumps to page, stopping any scroll. onSetScrollPos is raised when the position changes, or
	/// always when force is set.
	/// </summary>
	public void SetScrollPos(float page, bool force)
	{
		scrolling = false;
		MoveTo(page, force);
	}

	/// <summary>
	/// Eases from the current position to page, clamped to the pages there are.
	/// </summary>
	public void ScrollTo(float page)
	{
		scrollTarget = Mathf.Clamp(page, 0f, Mathf.Max(0, pageCount - 1));
		scrollFrom = scrollPos;
		scrollElapsed = 0f;
		scrolling = scrollTime > 0f && scrollTarget != scrollPos;
		if (!scrolling)
		{
			MoveTo(scrollTarget, false);
		}
	}

	/// <summary>
	/// Steps dir pages from the page being shown or scrolled to.
	/// </summary>
	public void IncDecPage(int dir)
	{
		if (!interactable)
		{
			return;
		}
		ScrollTo(Mathf.RoundToInt(scrolling ? scrollTarget : scrollPos) + dir);
	}

	/// <summary>
	/// Sends OnSetUpPage again to the object showing page, or to every shown object for -1, so they
	/// refill after the data behind them changed.
	/// </summary>
	public void ResendOnSetUpPage(int page = -1)
	{
		if (!Setup())
		{
			return;
		}
		for (int i = 0; i < shownPage.Length; ++i)
		{
			if (shownPage[i] >= 0 && (page == -1 || shownPage[i] == page))
			{
				SendSetup(i);
			}
		}
	}

	/// <summary>
	/// Forgets which page each object shows and lays them out again, so every shown object is set
	/// up afresh.
	/// </summary>
	public void ResetPages()
	{
		scrolling = false;
		if (!Setup())
		{
			return;
		}
		for (int i = 0; i < shownPage.Length; ++i)
		{
			shownPage[i] = -1;
		}
		LayoutPages();
	}

	void Update()
	{
		if (!scrolling)
		{
			return;
		}
		// Unscaled, so the carousel still moves while the game is paused.
		scrollElapsed += Time.unscaledDeltaTime;
		float t = Mathf.Clamp01(scrollElapsed / scrollTime);
		if (t >= 1f)
		{
			scrolling = false;
			MoveTo(scrollTarget, false);
			return;
		}
		// Eases out: fast at first, settling onto the page.
		float eased = 1f - (1f - t) * (1f - t);
		MoveTo(Mathf.Lerp(scrollFrom, scrollTarget, eased), false);
	}

	void MoveTo(float page, bool force)
	{
		bool moved = page != scrollPos;
		scrollPos = page;
		LayoutPages();
		if ((moved || force) && onSetScrollPos != null)
		{
			onSetScrollPos(this, page);
		}
	}

	/// <summary>
	/// The window of pages shown is centred on the nearest page, and kept inside 0..numPages-1.
	/// Page p always goes to object p modulo the object count, so a one-page move re-sets only
	/// the object that wraps round.
	/// </summary>
	void LayoutPages()
	{
		if (!Setup())
		{
			return;
		}
		int count = shownPage.Length;
		int first = Mathf.RoundToInt(scrollPos) - (count - 1) / 2;
		first = Mathf.Clamp(first, 0, Mathf.Max(0, pageCount - count));
		for (int page = first; page < first + count; ++page)
		{
			int index = page % count;
			GameObject obj = pages[index];
			if (obj == null)
			{
				continue;
			}
			if (page >= pageCount)
			{
				shownPage[index] = -1;
				if (obj.activeSelf)
				{
					obj.SetActive(false);
				}
				continue;
			}
			if (!obj.activeSelf)
			{
				obj.SetActive(true);
			}
			obj.transform.localPosition = origin + autopopulateDelta * (page - scrollPos);
			if (shownPage[index] != page)
			{
				shownPage[index] = page;
				SendSetup(index);
			}
		}
	}

	void SendSetup(int index)
	{
		SetupPage setup = new SetupPage();
		setup.pages = this;
		setup.page = shownPage[index];
		pages[index].SendMessage("OnSetUpPage", setup, SendMessageOptions.DontRequireReceiver);
	}
}
