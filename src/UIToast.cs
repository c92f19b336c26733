/*
 * Short notices, such as an achievement unlocked, that slide in over whatever is on screen and go
 * after showTime seconds. Notices are queued and shown one at a time. During a run's end, a crash
 * or the pause menu the screens call HideToasts(false): the one showing goes and later ones wait
 * in the queue until a menu calls AllowToast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIToast : UtilsMonoSceneSingleton<UIToast>
{
	public GameObject toast;
	public UIText titleText;
	public UIText descText;
	public Image icon;
	public float showTime = 3f;

	class Notice
	{
		public string title;
		public string desc;
		public Sprite sprite;
	}

	Queue<Notice> queue = new Queue<Notice>();
	bool allowed = true;
	float showingFor = -1f;

	public override void Init()
	{
		if (toast != null)
		{
			toast.SetActive(false);
		}
	}

	public void Display(string title, string desc, Sprite sprite)
	{
		Notice notice = new Notice();
		notice.title = title;
		notice.desc = desc;
		notice.sprite = sprite;
		queue.Enqueue(notice);
		ShowNext();
	}

	/// <summary>
	/// Hides the notice showing now; with allow false, queued ones wait for AllowToast.
	/// </summary>
	public void HideToasts(bool allow)
	{
		allowed = allow;
		Hide();
		ShowNext();
	}

	public void AllowToast()
	{
		allowed = true;
		ShowNext();
	}

	void ShowNext()
	{
		if (!allowed || showingFor >= 0f || queue.Count == 0)
		{
			return;
		}
		Notice notice = queue.Dequeue();
		showingFor = 0f;
		Debug.Log("Toast: " + notice.title + " - " + notice.desc);
		if (titleText != null)
		{
			titleText.Text = notice.title;
		}
		if (descText != null)
		{
			descText.Text = notice.desc;
		}
		if (icon != null)
		{
			icon.sprite = notice.sprite;
		}
		if (toast != null)
		{
			toast.SetActive(true);
		}
	}

	void Hide()
	{
		showingFor = -1f;
		if (toast != null)
		{
			toast.SetActive(false);
		}
	}

	void Update()
	{
		if (showingFor < 0f)
		{
			return;
		}
		// Real time, so a notice still leaves while the game is paused.
		showingFor += Time.unscaledDeltaTime;
		if (showingFor >= showTime)
		{
			Hide();
			ShowNext();
		}
	}
}
