/*
 * The screen router. Screens are scene root objects, found by name, kept inactive while not shown.
 * The history is a stack of entries; the top entry is the current screen, and pop-ups sit on top of
 * the screen they were opened over, which stays shown below them.
 *
 * Every change (GoTo, PopUp, GoBack, ResetAndTransitionTo) is one operation; operations asked for
 * while one runs wait in a queue and run in order. An operation:
 *  - at once: the current screen gets OnLoseFocus, every screen that will stop showing gets
 *    OnBeginLeave (where it may call DoNotLeaveSceneInHistory), then OnBeginLeave and OnBeginGoTo
 *    are raised; a screen that was already showing below a pop-up gets OnGainFocus now;
 *  - after the hide delay the leaving screens slide out (their UIScreenTransition offset goes to -1
 *    going forward, 1 going back; pop-ups are also closed through UIPopUp), then get OnLeave and are
 *    deactivated;
 *  - after the enter delay the entering screens are activated and get OnEnter(data), the new
 *    current screen OnGainFocus(data); pop-ups are opened through UIPopUp; they slide in from 1
 *    (or -1 going back) to 0 and get OnScreenTransitionEnterComplete;
 *  - when both are done OnFinishGoTo(from, to) is raised and the next queued operation starts.
 * Input is reported disabled from the first operation until the queue is empty.
 *
 * Forward moves put the new entry on the history before the screen enters, so it is current in
 * its OnEnter; a GoBack removes the top entry only at the end, so the screen entered again sees in
 * its OnEnter the screen it is coming back from.
 *
 * The steps run from the Update of a helper object this class makes, advanced by hand rather than
 * as a coroutine so that the first step is guaranteed to run inside the call that asked for it
 * (FEUpgrade clears FESetup.skipOnBack only for the length of its GoBack call, which the screen's
 * OnGainFocus reads). Frames must advance for an operation to finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UtilsHistory : MonoBehaviour
{
	public class HistoryEntry
	{
		public bool wasPoppedUp;
		internal GameObject scene;
		internal object data;
	}

	public class HistoryGoToOperation
	{
		public Action<HistoryGoToOperation> onCompleted;
		internal OperationKind kind;
		/// <summary>
		/// The entry to add for GoTo and PopUp, the whole new history for a reset, none for GoBack.
		/// </summary>
		internal List<HistoryEntry> entries = new List<HistoryEntry>();
		internal float delayEnter;
		internal float delayHide;
		internal bool animate = true;
	}

	internal enum OperationKind
	{
		GoTo,
		PopUp,
		Back,
		Reset,
	}

	public static event Action<GameObject, GameObject> OnFinishGoTo;
	public static event Action<GameObject, GameObject, object> OnBeginGoTo;
	public static event Action<GameObject, GameObject, object> OnBeginLeave;
	public static event Action<bool> onEnableDisableInput;

	/// <summary>
	/// How long a screen takes to slide in or out once its delay is over.
	/// </summary>
	const float transitionDuration = 0.3f;

	/// <summary>
	/// The leaving screen starts going at once and the new one follows a little later, so the two
	/// slides overlap without starting together.
	/// </summary>
	public static float DefaultDelayInEnteringScene
	{
		get { return 0.15f; }
	}

	public static float DefaultDelayInHidingFromScene
	{
		get { return 0f; }
	}

	/// <summary>
	/// A pop-up opened by UIPopUp has no size of its own unless its root is a sized RectTransform;
	/// this many screen heights wide is wider than any screen, so the window spans the full width.
	/// </summary>
	const float defaultPopUpWidthInHeights = 4f;

	static List<HistoryEntry> history = new List<HistoryEntry>();
	static Queue<HistoryGoToOperation> queue = new Queue<HistoryGoToOperation>();
	static Dictionary<string, GameObject> screens = new Dictionary<string, GameObject>();
	static IEnumerator process;
	static UtilsHistory runner;

	/// <summary>
	/// The entry being sent OnBeginLeave, which DoNotLeaveSceneInHistory drops.
	/// </summary>
	static HistoryEntry beginLeaveEntry;
	/// <summary>
	/// The history the running operation leads to, and the entries to take out of it at its end.
	/// </summary>
	static List<HistoryEntry> pendingHistory;
	static List<HistoryEntry> dropFromHistory = new List<HistoryEntry>();

	static GameObject showingScene;
	static GameObject hidingScene;
	static int lastMoveDirection = 0;
	static bool willLeaveCurrentScreen = false;
	static int numScenesAboutToBeRemoved = 0;
	static bool inputDisabled = false;
	static bool useRealTime = false;

	/// <summary>
	/// The screen the running or last operation goes to.
	/// </summary>
	public static GameObject ShowingScene
	{
		get { ForgetIfWorldGone(); return showingScene; }
	}

	/// <summary>
	/// The screen that was current when the running or last operation began; for a pop-up that is
	/// the screen it opened over.
	/// </summary>
	public static GameObject HidingScene
	{
		get { ForgetIfWorldGone(); return hidingScene; }
	}

	/// <summary>
	/// 1 for GoTo, PopUp and resets, -1 for GoBack, 0 before any move.
	/// </summary>
	public static int LastMoveDirection
	{
		get { ForgetIfWorldGone(); return lastMoveDirection; }
	}

	public static int Count
	{
		get { ForgetIfWorldGone(); return history.Count; }
	}

	/// <summary>
	/// True while the running operation hides the screen that was current when it began; false for
	/// a pop-up, which leaves that screen showing below.
	/// </summary>
	public static bool WillLeaveCurrentScreen
	{
		get { ForgetIfWorldGone(); return willLeaveCurrentScreen; }
	}

	/// <summary>
	/// How many entries the running operation will take out of the history. Count still includes
	/// them, and does not yet include an entry a forward move adds.
	/// </summary>
	public static int NumScenesAboutToBeRemovedFromHistory
	{
		get { ForgetIfWorldGone(); return numScenesAboutToBeRemoved; }
	}

	public static bool IsInputDisabled
	{
		get { ForgetIfWorldGone(); return inputDisabled; }
	}

	/// <summary>
	/// Set while the game is paused or slowed, so transitions run on real time and still finish.
	/// </summary>
	public static bool UseRealTime
	{
		get { ForgetIfWorldGone(); return useRealTime; }
		set { ForgetIfWorldGone(); useRealTime = value; }
	}

	public static GameObject CurrentHistory()
	{
		HistoryEntry top = CurrentHistoryEntry();
		return top != null ? top.scene : null;
	}

	public static HistoryEntry CurrentHistoryEntry()
	{
		ForgetIfWorldGone();
		return history.Count > 0 ? history[history.Count - 1] : null;
	}

	public static bool Contains(GameObject scene)
	{
		ForgetIfWorldGone();
		return IndexOfScene(history, scene) >= 0;
	}

	/// <summary>
	/// True when operations wait behind the running one.
	/// </summary>
	public static bool HistoryHasQueuedOperations()
	{
		ForgetIfWorldGone();
		return queue.Count > 0;
	}

	/// <summary>
	/// Called by a screen from its OnBeginLeave: the entry being left is taken out of the history
	/// when the move ends, so going back never returns to it.
	/// </summary>
	public static void DoNotLeaveSceneInHistory()
	{
		if (beginLeaveEntry == null)
		{
			Debug.LogWarning("UtilsHistory.DoNotLeaveSceneInHistory called outside OnBeginLeave");
			return;
		}
		if (!dropFromHistory.Contains(beginLeaveEntry))
		{
			dropFromHistory.Add(beginLeaveEntry);
			// A GoBack already takes its top entry out, so that one is not counted twice.
			if (pendingHistory != null && pendingHistory.Contains(beginLeaveEntry))
			{
				numScenesAboutToBeRemoved++;
			}
		}
	}

	public static void GoTo(string name)
	{
		GoTo(name, DefaultDelayInEnteringScene, DefaultDelayInHidingFromScene, null);
	}

	public static void GoTo(string name, object data)
	{
		GoTo(name, DefaultDelayInEnteringScene, DefaultDelayInHidingFromScene, data);
	}

	public static void GoTo(string name, float delayEnter, float delayHide)
	{
		GoTo(name, delayEnter, delayHide, null);
	}

	public static void GoTo(string name, float delayEnter, float delayHide, object data)
	{
		GameObject scene = FindScreen(name);
		if (scene != null)
		{
			GoTo(scene, delayEnter, delayHide, data);
		}
	}

	public static void GoTo(GameObject scene, float delayEnter, float delayHide, object data)
	{
		Add(OperationKind.GoTo, scene, delayEnter, delayHide, data);
	}

	public static void PopUp(string name)
	{
		PopUp(name, DefaultDelayInEnteringScene, DefaultDelayInHidingFromScene);
	}

	public static void PopUp(string name, float delayEnter, float delayHide)
	{
		GameObject scene = FindScreen(name);
		if (scene != null)
		{
			Add(OperationKind.PopUp, scene, delayEnter, delayHide, null);
		}
	}

	public static void PopUp(GameObject scene, object data)
	{
		Add(OperationKind.PopUp, scene, DefaultDelayInEnteringScene, DefaultDelayInHidingFromScene, data);
	}

	public static void GoBack()
	{
		GoBack(DefaultDelayInEnteringScene, DefaultDelayInHidingFromScene);
	}

	public static void GoBack(float inDelay)
	{
		GoBack(inDelay, DefaultDelayInHidingFromScene);
	}

	/// <summary>
	/// inDelay is how long before the screen below comes in, outDelay how long the current one
	/// stays before it goes, e.g. while it plays its own leave animation.
	/// </summary>
	public static void GoBack(float inDelay, float outDelay)
	{
		HistoryGoToOperation op = new HistoryGoToOperation();
		op.kind = OperationKind.Back;
		op.delayEnter = inDelay;
		op.delayHide = outDelay;
		Request(op);
	}

	public static HistoryGoToOperation ResetAndTransitionTo(string path, object[] dataPerSegment = null, bool animate = true)
	{
		return ResetAndTransitionTo(path, DefaultDelayInEnteringScene, DefaultDelayInHidingFromScene, dataPerSegment, animate);
	}

	/// <summary>
	/// Replaces the whole history with the screens named in path ("Main/Setup/Levels"), each given
	/// its slot of dataPerSegment, and moves to the last one. The others are not entered now; they
	/// get OnEnter when GoBack reaches them. With animate false the move has no delays or slides.
	/// Returns null, and changes nothing, when a name is not found.
	/// </summary>
	public static HistoryGoToOperation ResetAndTransitionTo(string path, float delayEnter, float delayHide, object[] dataPerSegment, bool animate)
	{
		HistoryGoToOperation op = new HistoryGoToOperation();
		op.kind = OperationKind.Reset;
		op.delayEnter = delayEnter;
		op.delayHide = delayHide;
		op.animate = animate;

		string[] names = path.Split('/');
		for (int i = 0; i < names.Length; i++)
		{
			GameObject scene = FindScreen(names[i]);
			if (scene == null)
			{
				return null;
			}
			HistoryEntry entry = new HistoryEntry();
			entry.scene = scene;
			entry.data = dataPerSegment != null && i < dataPerSegment.Length ? dataPerSegment[i] : null;
			op.entries.Add(entry);
		}

		Request(op);
		return op;
	}

	static void Add(OperationKind kind, GameObject scene, float delayEnter, float delayHide, object data)
	{
		if (scene == null)
		{
			Debug.LogError("UtilsHistory: no screen to go to");
			return;
		}
		HistoryGoToOperation op = new HistoryGoToOperation();
		op.kind = kind;
		op.delayEnter = delayEnter;
		op.delayHide = delayHide;

		HistoryEntry entry = new HistoryEntry();
		entry.scene = scene;
		entry.data = data;
		entry.wasPoppedUp = kind == OperationKind.PopUp;
		op.entries.Add(entry);

		Request(op);
	}

	static void Request(HistoryGoToOperation op)
	{
		ForgetIfWorldGone();
		if (runner == null)
		{
			GameObject go = new GameObject("UtilsHistory");
			// The history spans every scene, so its driver must too.
			DontDestroyOnLoad(go);
			runner = go.AddComponent<UtilsHistory>();
		}

		queue.Enqueue(op);
		if (process == null)
		{
			process = Process();
			Step();
		}
	}

	/// <summary>
	/// Runs when the helper object made in Request was destroyed with everything else (a reset of
	/// the world): the screens the history held went with it, so all of it is forgotten.
	/// </summary>
	static void ForgetIfWorldGone()
	{
		if (ReferenceEquals(runner, null) || runner != null)
		{
			return;
		}
		runner = null;
		history.Clear();
		queue.Clear();
		screens.Clear();
		dropFromHistory.Clear();
		process = null;
		beginLeaveEntry = null;
		pendingHistory = null;
		showingScene = null;
		hidingScene = null;
		lastMoveDirection = 0;
		willLeaveCurrentScreen = false;
		numScenesAboutToBeRemoved = 0;
		inputDisabled = false;
		useRealTime = false;
	}

	void Update()
	{
		if (this != runner)
		{
			return;
		}
		// An operation that failed part way leaves the rest of the queue to a new run.
		if (process == null && queue.Count > 0)
		{
			process = Process();
		}
		Step();
	}

	static void Step()
	{
		if (process == null)
		{
			return;
		}
		try
		{
			if (!process.MoveNext())
			{
				process = null;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			process = null;
			beginLeaveEntry = null;
			pendingHistory = null;
		}
	}

	static IEnumerator Process()
	{
		while (true)
		{
			if (queue.Count == 0)
			{
				SetInputEnabled(true);
				// A handler of the input event may have asked for another move.
				if (queue.Count == 0)
				{
					yield break;
				}
			}
			HistoryGoToOperation op = queue.Dequeue();
			IEnumerator run = Run(op);
			while (run.MoveNext())
			{
				yield return run.Current;
			}
		}
	}

	static IEnumerator Run(HistoryGoToOperation op)
	{
		HistoryEntry oldTop = history.Count > 0 ? history[history.Count - 1] : null;

		List<HistoryEntry> newHistory;
		switch (op.kind)
		{
			case OperationKind.Back:
				if (history.Count < 2)
				{
					Debug.LogWarning("UtilsHistory.GoBack with nothing to go back to");
					yield break;
				}
				newHistory = new List<HistoryEntry>(history);
				newHistory.RemoveAt(newHistory.Count - 1);
				break;
			case OperationKind.Reset:
				newHistory = new List<HistoryEntry>(op.entries);
				break;
			default:
				newHistory = new List<HistoryEntry>(history);
				newHistory.Add(op.entries[0]);
				break;
		}
		HistoryEntry newTop = newHistory[newHistory.Count - 1];
		int direction = op.kind == OperationKind.Back ? -1 : 1;

		List<HistoryEntry> shownBefore = Shown(history);
		List<HistoryEntry> shownAfter = Shown(newHistory);

		// Top first, so a pop-up goes before the screen below it.
		List<HistoryEntry> leaving = new List<HistoryEntry>();
		foreach (HistoryEntry e in shownBefore)
		{
			if (IndexOfScene(shownAfter, e.scene) < 0)
			{
				leaving.Add(e);
			}
		}
		// Bottom first, so a screen is in place before a pop-up opens over it. A forward move to a
		// screen already showing enters it again with its new data.
		List<HistoryEntry> entering = new List<HistoryEntry>();
		for (int i = shownAfter.Count - 1; i >= 0; i--)
		{
			HistoryEntry e = shownAfter[i];
			if (IndexOfScene(shownBefore, e.scene) < 0 || (e == newTop && direction > 0))
			{
				entering.Add(e);
			}
		}

		GameObject from = oldTop != null ? oldTop.scene : null;
		GameObject to = newTop.scene;

		showingScene = to;
		hidingScene = from;
		lastMoveDirection = direction;
		willLeaveCurrentScreen = oldTop != null && leaving.Contains(oldTop);
		switch (op.kind)
		{
			case OperationKind.Back:
				numScenesAboutToBeRemoved = 1;
				break;
			case OperationKind.Reset:
				numScenesAboutToBeRemoved = Mathf.Max(0, history.Count - (newHistory.Count - 1));
				break;
			default:
				numScenesAboutToBeRemoved = 0;
				break;
		}
		pendingHistory = newHistory;
		dropFromHistory.Clear();
		SetInputEnabled(false);

		if (oldTop != null)
		{
			Send(oldTop.scene, "OnLoseFocus");
		}
		foreach (HistoryEntry e in leaving)
		{
			beginLeaveEntry = e;
			Send(e.scene, "OnBeginLeave");
		}
		beginLeaveEntry = null;
		Raise(OnBeginLeave, from, to, newTop.data);
		Raise(OnBeginGoTo, from, to, newTop.data);

		if (op.kind != OperationKind.Back)
		{
			history = newHistory;
		}
		if (!entering.Contains(newTop))
		{
			// Already showing below a pop-up, so it has its focus back as soon as the pop-up goes.
			Send(newTop.scene, "OnGainFocus", newTop.data);
		}

		float delayEnter = op.animate ? op.delayEnter : 0f;
		float delayHide = op.animate ? op.delayHide : 0f;
		float duration = op.animate ? transitionDuration : 0f;
		IEnumerator leave = leaving.Count > 0 ? Leave(leaving, delayHide, duration, direction) : null;
		IEnumerator enter = entering.Count > 0 ? Enter(entering, newTop, delayEnter, duration, direction) : null;
		// Always at least one frame, so whoever asked can still subscribe to onCompleted.
		yield return null;
		while (leave != null || enter != null)
		{
			if (leave != null && !leave.MoveNext())
			{
				leave = null;
			}
			if (enter != null && !enter.MoveNext())
			{
				enter = null;
			}
			if (leave != null || enter != null)
			{
				yield return null;
			}
		}

		if (op.kind == OperationKind.Back)
		{
			history.Remove(oldTop);
		}
		foreach (HistoryEntry e in dropFromHistory)
		{
			history.Remove(e);
		}
		dropFromHistory.Clear();
		pendingHistory = null;
		numScenesAboutToBeRemoved = 0;

		Raise(OnFinishGoTo, from, to);
		Raise(op.onCompleted, op);
	}

	static IEnumerator Leave(List<HistoryEntry> leaving, float delay, float duration, int direction)
	{
		float t = 0f;
		while (t < delay)
		{
			yield return null;
			t += DeltaTime();
		}

		// Pop-ups are closed one at a time from the top, as UIPopUp only closes its top one.
		List<HistoryEntry> popUps = new List<HistoryEntry>();
		if (UIPopUp.Exists())
		{
			foreach (HistoryEntry e in leaving)
			{
				if (e.wasPoppedUp && e.scene != null)
				{
					popUps.Add(e);
				}
			}
		}
		int nextPopUp = 0;
		bool popUpClosing = false;
		float closingFor = 0f;

		float progress = 0f;
		while (true)
		{
			SetOffset(leaving, -direction * progress);

			if (popUpClosing)
			{
				// The close is a tween; should it never report back, the move still ends.
				closingFor += Time.unscaledDeltaTime;
				if (closingFor > UIPopUp.Instance.transitionDuration + 1f)
				{
					Debug.LogWarning("UtilsHistory: UIPopUp.Hide did not call back");
					popUpClosing = false;
				}
			}
			if (!popUpClosing && nextPopUp < popUps.Count)
			{
				popUpClosing = true;
				closingFor = 0f;
				nextPopUp++;
				try
				{
					UIPopUp.Instance.Hide(userData => popUpClosing = false, null);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					popUpClosing = false;
				}
			}

			if (progress >= 1f && !popUpClosing && nextPopUp >= popUps.Count)
			{
				break;
			}
			yield return null;
			progress = duration > 0f ? Mathf.Min(1f, progress + DeltaTime() / duration) : 1f;
		}

		foreach (HistoryEntry e in leaving)
		{
			Send(e.scene, "OnLeave");
			if (e.scene != null)
			{
				e.scene.SetActive(false);
			}
		}
	}

	static IEnumerator Enter(List<HistoryEntry> entering, HistoryEntry newTop, float delay, float duration, int direction)
	{
		float t = 0f;
		while (t < delay)
		{
			yield return null;
			t += DeltaTime();
		}

		foreach (HistoryEntry e in entering)
		{
			if (e.scene == null)
			{
				continue;
			}
			e.scene.SetActive(true);
			Send(e.scene, "OnEnter", e.data);
			if (e.wasPoppedUp && UIPopUp.Exists())
			{
				// A pop-up window that fails to open is reported; the screen is still entered.
				try
				{
					UIPopUp.Instance.Show(PopUpSize(e.scene), e.scene, null, e.data);
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
		}
		if (entering.Contains(newTop))
		{
			Send(newTop.scene, "OnGainFocus", newTop.data);
		}

		// A pop-up's transition is over only once UIPopUp has finished opening its window, which
		// takes longer when it first has to close the window of the pop-up below.
		bool waitForPopUp = false;
		foreach (HistoryEntry e in entering)
		{
			waitForPopUp |= e.wasPoppedUp && UIPopUp.Exists();
		}
		float openingFor = 0f;

		float progress = 0f;
		while (true)
		{
			SetOffset(entering, direction * (1f - progress));
			if (waitForPopUp)
			{
				openingFor += Time.unscaledDeltaTime;
				waitForPopUp = UIPopUp.Instance.Animating && openingFor < UIPopUp.Instance.transitionDuration * 2f + 1f;
			}
			if (progress >= 1f && !waitForPopUp)
			{
				break;
			}
			yield return null;
			progress = duration > 0f ? Mathf.Min(1f, progress + DeltaTime() / duration) : 1f;
		}

		foreach (HistoryEntry e in entering)
		{
			Send(e.scene, "OnScreenTransitionEnterComplete");
		}
	}

	/// <summary>
	/// The entries on screen for a history, top first: the top one and, while that is a pop-up, each
	/// one below down to the first full screen.
	/// </summary>
	static List<HistoryEntry> Shown(List<HistoryEntry> entries)
	{
		List<HistoryEntry> shown = new List<HistoryEntry>();
		for (int i = entries.Count - 1; i >= 0; i--)
		{
			shown.Add(entries[i]);
			if (!entries[i].wasPoppedUp)
			{
				break;
			}
		}
		return shown;
	}

	static int IndexOfScene(List<HistoryEntry> entries, GameObject scene)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].scene == scene)
			{
				return i;
			}
		}
		return -1;
	}

	static float DeltaTime()
	{
		return useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
	}

	static void SetOffset(List<HistoryEntry> entries, float offset)
	{
		foreach (HistoryEntry e in entries)
		{
			if (e.scene == null)
			{
				continue;
			}
			foreach (UIScreenTransition trans in e.scene.GetComponents<UIScreenTransition>())
			{
				trans.offset = offset;
			}
		}
	}

	static Vector2 PopUpSize(GameObject scene)
	{
		RectTransform rect = scene.transform as RectTransform;
		if (rect != null && rect.sizeDelta.x > 0f && rect.sizeDelta.y > 0f)
		{
			return rect.sizeDelta;
		}
		float height = UIPopUp.Instance.fullHeightInPixels;
		return new Vector2(height * defaultPopUpWidthInHeights, height);
	}

	static void SetInputEnabled(bool enabled)
	{
		if (inputDisabled != enabled)
		{
			return;
		}
		inputDisabled = !enabled;
		Raise(onEnableDisableInput, enabled);
	}

	/// <summary>
	/// Messages reach every component on the screen's root; methods may take the data or nothing.
	/// </summary>
	static void Send(GameObject scene, string message)
	{
		if (scene != null)
		{
			scene.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	static void Send(GameObject scene, string message, object data)
	{
		if (scene != null)
		{
			scene.SendMessage(message, data, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Calls each handler on its own, so one that throws does not stop the others or the move, and
	/// skips handlers whose component has been destroyed.
	/// </summary>
	static void Raise(Delegate handlers, params object[] args)
	{
		if (handlers == null)
		{
			return;
		}
		foreach (Delegate handler in handlers.GetInvocationList())
		{
			UnityEngine.Object owner = handler.Target as UnityEngine.Object;
			if (!ReferenceEquals(owner, null) && owner == null)
			{
				continue;
			}
			try
			{
				handler.DynamicInvoke(args);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}
	}

	/// <summary>
	/// Screens are scene roots that spend most of their time inactive, so the search goes through
	/// the loaded scenes first and then every object, inactive ones included.
	/// </summary>
	static GameObject FindScreen(string name)
	{
		GameObject scene;
		if (screens.TryGetValue(name, out scene) && scene != null)
		{
			return scene;
		}

		scene = UtilsScene.FindLoaded(name);
		if (scene == null)
		{
			scene = GameObject.Find(name);
		}
		if (scene == null)
		{
			foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
			{
				if (go.name == name && go.transform.parent == null)
				{
					scene = go;
					break;
				}
			}
		}

		if (scene == null)
		{
			Debug.LogError("UtilsHistory: no screen named " + name);
			return null;
		}
		screens[name] = scene;
		return scene;
	}
}
