using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The typed commands a person plays the game with, one a line: what a finger, a pad, the
/// physics engine or an animation event would do in the Unity player.
/// </summary>
public static class Commands
{
	public static TextWriter output = Console.Out;

	/// <summary>
	/// Runs one command line; false when the game has quit.
	/// </summary>
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		switch (words[0])
		{
			case "frames":
				Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
				break;
			case "send":
				if (words.Length > 3)
					Find(words[1]).SendMessage(words[2], Argument(words[3]));
				else
					Find(words[1]).SendMessage(words[2]);
				break;
			case "goto":
				UtilsHistory.GoTo(words[1]);
				break;
			case "back":
				UtilsHistory.GoBack();
				break;
			case "axis":
				Input.SetAxis(words[1], Number(words[2]));
				break;
			case "button":
				Input.SetButton(words[1], words[2] == "down");
				break;
			case "touch":
				// A tap, or with down/up a finger that stays on the screen until lifted.
				if (words.Length > 3)
					Input.SetTouch(new Vector2(Number(words[1]), Number(words[2])), words[3] == "down" ? TouchPhase.Began : TouchPhase.Ended);
				else
					Touch(new Vector2(Number(words[1]), Number(words[2])));
				break;
			case "place":
				Place(Find(words[1]), new Vector2(Number(words[2]), Number(words[3])), words.Length > 5 ? new Vector2(Number(words[4]), Number(words[5])) : (Vector2?)null);
				break;
			case "trigger":
				// Enters, or with exit leaves, or with stay is inside for a physics step.
				Find(words[1]).SendMessage(words.Length < 4 ? "OnTriggerEnter2D" : words[3] == "exit" ? "OnTriggerExit2D" : "OnTriggerStay2D", Find(words[2]).GetComponentInChildren<Collider2D>(), SendMessageOptions.DontRequireReceiver);
				break;
			case "contact":
				// Touches, at the speed given, or with exit stops touching.
				bool exit = words.Length > 3 && words[3] == "exit";
				Contact(Find(words[1]), Find(words[2]), words.Length > 3 && !exit ? Number(words[3]) : 1f, exit);
				break;
			case "show":
				Show();
				break;
			case "read":
				Read(Find(words[1]));
				break;
			case "prefs":
				Prefs(words.Length > 1 ? words[1] : "");
				break;
			default:
				output.WriteLine("Unknown command: " + words[0]);
				break;
		}
		return !Application.quitRequested;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Application.quitRequested; i++)
			EngineLoop.Step();
	}

	/// <summary>
	/// A path starts at a root object, active or not, and goes down by child names; a step [N] is
	/// the child at index N among its siblings, for names that repeat or hold spaces.
	/// </summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		foreach (GameObject root in EngineLoop.rootObjects)
		{
			if (root.name != names[0])
				continue;
			Transform found = root.transform;
			for (int i = 1; i < names.Length && found != null; i++)
				found = names[i].StartsWith("[") ? found.GetChild(int.Parse(names[i].Trim('[', ']'))) : found.Find(names[i]);
			if (found != null)
				return found.gameObject;
		}
		throw new ArgumentException("No object at " + path);
	}

	static object Argument(string word)
	{
		int i;
		float f;
		if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return word;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A tap: the finger lands for a frame and lifts the next.
	/// </summary>
	static void Touch(Vector2 position)
	{
		Input.SetTouch(position, TouchPhase.Began);
		EngineLoop.Step();
		Input.SetTouch(position, TouchPhase.Ended);
		EngineLoop.Step();
		Input.ClearTouches();
	}

	static void Place(GameObject go, Vector2 position, Vector2? velocity)
	{
		go.transform.position = new Vector3(position.x, position.y, go.transform.position.z);
		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		if (body != null)
		{
			body.position = position;
			if (velocity.HasValue)
				body.velocity = velocity.Value;
		}
	}

	static void Contact(GameObject go, GameObject other, float speed, bool exit)
	{
		Collision2D collision = new Collision2D();
		collision.collider = other.GetComponentInChildren<Collider2D>();
		collision.otherCollider = go.GetComponentInChildren<Collider2D>();
		collision.rigidbody = other.GetComponentInParent<Rigidbody2D>();
		collision.otherRigidbody = go.GetComponentInParent<Rigidbody2D>();
		collision.relativeVelocity = new Vector2(0, -speed);
		ContactPoint2D point = new ContactPoint2D();
		// The touch is where the moving one is: a wheel on the ground, or a wheel on a ramp that
		// has no body of its own.
		point.point = (go.GetComponentInParent<Rigidbody2D>() != null ? go : other).transform.position;
		point.normal = new Vector2(0, 1);
		point.collider = collision.collider;
		point.otherCollider = collision.otherCollider;
		collision.contacts = new[] { point };
		go.SendMessage(exit ? "OnCollisionExit2D" : "OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
	}

	static void Show()
	{
		GameObject current = UtilsHistory.CurrentHistory();
		output.WriteLine("current: " + (current != null ? current.name : "(none)") + ", " + UtilsHistory.Count + " in history");
		output.Write("shown:");
		foreach (GameObject root in EngineLoop.rootObjects)
		{
			if (root.activeSelf && root.GetComponent<UtilsScene>() != null)
				output.Write(" " + root.name);
		}
		output.WriteLine();
	}

	/// <summary>
	/// What a player sees of an object: whether it is active, where it is, how it is drawn (Looks),
	/// and the texts under it (a UIText's with its colour, or a text component's that no UIText
	/// drives, with a TextMeshPro's font size), those not shown marked hidden.
	/// </summary>
	static void Read(GameObject go)
	{
		output.WriteLine(go.name + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "active under an inactive parent" : "inactive") + ", at " + go.transform.position + Looks(go));
		foreach (Component c in go.GetComponentsInChildren<Component>(true))
		{
			string text = c is UIText ui ? (string.IsNullOrEmpty(ui.Text) ? null : ui.Text + " (" + ui.Color + ")") : c.GetComponent<UIText>() != null ? null : c is TMPro.TMP_Text tmp ? tmp.text : c is UnityEngine.UI.Text ugui ? ugui.text : c is TextMesh mesh ? mesh.text : null;
			TMPro.TMP_Text font = c is UIText ? c.GetComponent<TMPro.TMP_Text>() : c as TMPro.TMP_Text;
			if (!string.IsNullOrEmpty(text))
				output.WriteLine("  " + c.name + (c.gameObject.activeInHierarchy ? "" : " (hidden)") + ": " + text + (font == null ? "" : ", size " + font.fontSize.ToString(CultureInfo.InvariantCulture)));
		}
	}

	/// <summary>
	/// How an object is drawn: turned or scaled, a UI object's size, whether its sprite or its UI
	/// image is drawn and its tint, its group's alpha when faded, its mesh (drawn or not, its
	/// vertices and the first one's colour) and material (its tint, or the _Modulate colour that the
	/// game's animated materials step through), where an animation is held, the scripts switched
	/// off, a collider's physics material, a camera's background, a body's speed and its centre of
	/// mass when moved off its middle.
	/// </summary>
	static string Looks(GameObject go)
	{
		string looks = "";
		if (go.transform.localEulerAngles != Vector3.zero)
			looks += ", turned " + go.transform.localEulerAngles;
		if (go.transform.localScale != Vector3.one)
			looks += ", scaled " + go.transform.localScale;
		if (go.transform is RectTransform rect)
			looks += ", size " + rect.rect.width.ToString(CultureInfo.InvariantCulture) + " x " + rect.rect.height.ToString(CultureInfo.InvariantCulture);
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		if (sprite != null)
			looks += (sprite.enabled ? ", sprite drawn" : ", sprite not drawn") + (sprite.color != Color.white ? " " + sprite.color : "");
		UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
		if (image != null)
			looks += (image.enabled ? ", image drawn" : ", image not drawn") + (image.color != Color.white ? " " + image.color : "");
		CanvasGroup group = go.GetComponent<CanvasGroup>();
		if (group != null && group.alpha != 1f)
			looks += ", alpha " + group.alpha.ToString(CultureInfo.InvariantCulture);
		MeshFilter filter = go.GetComponent<MeshFilter>();
		MeshRenderer renderer = go.GetComponent<MeshRenderer>();
		if (filter != null && filter.sharedMesh != null)
		{
			Color[] colors = filter.sharedMesh.colors;
			looks += (renderer != null && renderer.enabled ? ", mesh drawn (" : ", mesh not drawn (") + filter.sharedMesh.vertexCount + " vertices" + (colors.Length > 0 ? " " + colors[0] : "") + ")";
		}
		if (renderer != null && renderer.sharedMaterial != null)
		{
			Material material = renderer.sharedMaterial;
			looks += ", material " + material.name + " " + (material.HasProperty("_Modulate") ? material.GetColor("_Modulate") : material.color);
		}
		Animator animator = go.GetComponent<Animator>();
		if (animator != null && animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash(""))
			looks += ", animation held at " + animator.GetCurrentAnimatorStateInfo(0).normalizedTime.ToString("0.00", CultureInfo.InvariantCulture);
		foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			if (!script.enabled && !(script is UnityEngine.UI.Graphic))
				looks += ", " + script.GetType().Name + " off";
		Collider2D collider = go.GetComponent<Collider2D>();
		if (collider != null && collider.sharedMaterial != null)
			looks += ", physics material " + collider.sharedMaterial.name + " (bounce " + collider.sharedMaterial.bounciness.ToString(CultureInfo.InvariantCulture) + ", friction " + collider.sharedMaterial.friction.ToString(CultureInfo.InvariantCulture) + ")";
		Camera camera = go.GetComponent<Camera>();
		if (camera != null)
			looks += ", background " + camera.backgroundColor;
		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		if (body != null && body.velocity != Vector2.zero)
			looks += ", moving " + body.velocity;
		if (body != null && body.centerOfMass != Vector2.zero)
			looks += ", centre of mass " + body.centerOfMass;
		return looks;
	}

	static void Prefs(string prefix)
	{
		TDPlayerPrefs.ForAllKeys(key =>
		{
			if (!key.StartsWith(prefix, StringComparison.Ordinal))
				return;
			switch (TDPlayerPrefs.GetType(key))
			{
				case TDPlayerPrefsTypes.Integer:
					output.WriteLine(key + " = " + TDPlayerPrefs.GetInt(key));
					break;
				case TDPlayerPrefsTypes.Float:
					output.WriteLine(key + " = " + TDPlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture));
					break;
				default:
					output.WriteLine(key + " = " + TDPlayerPrefs.GetString(key));
					break;
			}
		});
	}
}
