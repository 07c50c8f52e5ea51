// The example: plays the Unity player's part for this game's two scenes on the engine stand-in in
// stubs/. It builds a scene as its scene file would, then runs commands read from standard input.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// The scene's manager component, set by Decorate or MakeScene; Run's press command looks its
	/// methods up by name on it.
	/// </summary>
	static MonoBehaviour manager;

	public static void Main(string[] args)
	{
		// The make form needs three arguments and any other form two, so "make 2" prints the usage
		// while "decorate 1" goes on.
		if (args.Length < (args.Length > 0 && args[0] == "make" ? 3 : 2))
		{
			Console.WriteLine("usage: decorate LEVEL | make LEVEL FLAVOR");
			return;
		}
		Load(args);
		// Each input line is one command until end of input; a missing argument or a bad number
		// prints bad command and reading goes on, while any other exception ends the program.
		for (string line; (line = Console.ReadLine()) != null; )
		{
			try { Run(line); }
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { Console.WriteLine("bad command: " + line); }
		}
	}

	// Loads "decorate LEVEL" or "make LEVEL FLAVOR".
	public static void Load(params string[] args)
	{
		// Reset comes first so the objects of an earlier scene are gone and Run's name lookup sees
		// only this scene.
		FrameLoop.Reset();
		Application.loadedLevel = int.Parse(args[1]);
		GameObject cam = Child("Main Camera", null, 0, 0);
		cam.transform.position = new Vector3(0, 0, -10);
		// Run's tap and drag and ObjectMotion's dragging convert between world and screen points
		// through Camera.main, so it must be set before any command runs.
		Camera.main = cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		GameObject ads = Child("ads", null, 0, 0);
		ads.AddComponent<GoogleMobileAdsDemoScript>();
		ads.AddComponent<CrossPromo>().promoImage = Child("promoImage", ads, 0, 0).AddComponent<SpriteRenderer>();
		ads.AddComponent<MoreApps>().moreAppsButton = Child("moreAppsButton", ads, 0, 0);
		Child("resolutionFixer", null, 0, 4).AddComponent<ResolutionFixer>().xVal = 0.75f;
		GameObject ui = Child("uiCamera", null, 0, 0);
		ui.AddComponent<Camera>();
		UIViewport viewport = ui.AddComponent<UIViewport>();
		viewport.topLeft = Child("topLeft", null, -2, 3).transform;
		viewport.bottomRight = Child("bottomRight", null, 2, -3).transform;
		// Any first word other than decorate is treated as make; Enum.Parse matches the flavor by
		// its member name, case-sensitively.
		if (args[0] == "decorate") Decorate();
		else MakeScene((MakeCake.CakeFlavor)Enum.Parse(typeof(MakeCake.CakeFlavor), args[2]));
	}

	static void Decorate()
	{
		DecorationManager d = Child("DecorationManager", null, 0, 0).AddComponent<DecorationManager>();
		manager = d;
		// Array fields still null get 3 entries for scrollHolders, 8 for cakeElements and
		// candiesImages and 4 otherwise; arrays the manager already creates keep their own length.
		Wire(d, "", field => field == "scrollHolders" ? 3 : field == "cakeElements" || field == "candiesImages" ? 8 : 4);
		Hint(d.handTool).SetActive(false);
		d.scrollTut.AddComponent<TextMesh>();
		d.scrollTutBg.AddComponent<TextMesh>();
		Popup(d.tutorialPopup, d.tutorialLabel, 0);
		foreach (GameObject g in d.scrollHolders) Place(g, d.bottomHolder, 0, 0).SetActive(false);
		// Hidden after their children were placed; children of an inactive holder such as
		// bottomHolder or candleHolder are hidden along with it.
		foreach (GameObject g in new[] { d.scrollTut, d.repositionTut, d.bottomHolder, d.candleHolder, d.nextBtn, d.nextBtnToComplete, d.rateBtn, d.fbLikeBtn, d.ratePanel, d.eatCake, d.openMouth })
			g.SetActive(false);
		// RateMe is added after the panel was hidden, so its OnEnable does not run yet and
		// RateMe.rateMeOn stays false until the panel is shown.
		d.ratePanel.AddComponent<RateMe>();
		Place(d.ratePanelTween.gameObject, d.ratePanel, 0, 0);
		d.ratePanelTween.to = Vector3.one;
		d.ratePanelTween.enabled = false;
		for (int i = 0; i < d.cakeElements.Length; i++)
		{
			CakeDecorationElements e = d.cakeElements[i];
			e.elementNo = i;
			e.gameObject.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
			e.gameObject.AddComponent<BoxCollider2D>();
			// The first five elements form a column at x -3.4 with y 3, 1.8, 0.6, -0.6 and -1.8;
			// the rest sit under candleHolder at y -4 and x i - 6, so with eight elements at -1, 0
			// and 1.
			if (i < 5) Place(e.gameObject, d.allElements, -3.4f, 3 - 1.2f * i);
			else Place(e.gameObject, d.candleHolder, i - 6, -4);
		}
		foreach (Component c in new Component[] { d.bigIcingOfCake, d.halfIcingOfCake, d.moveBigIcing, d.moveHalfIcing, d.candiesSprite, d.eatCake.transform })
			Place(c.gameObject, d.fullCake, 0, 0);
		d.candiesSprite.transform.localPosition = new Vector3(0, 0.5f, 0);
		d.moveBigIcing.gameObject.AddComponent<TweenPosition>().onFinished.Add(new EventDelegate(d.OnFinishPlacingBigIcing));
		d.moveHalfIcing.gameObject.AddComponent<TweenPosition>().onFinished.Add(new EventDelegate(d.OnFinishPlacingSmallIcing));
		// Both tweens stay off until something plays them; when one finishes it calls the
		// manager's matching OnFinishPlacing method.
		d.moveBigIcing.GetComponent<TweenPosition>().enabled = d.moveHalfIcing.GetComponent<TweenPosition>().enabled = false;
		BoxCollider2D[] cake = { d.cakeCollider1, d.cakeCollider2, d.cakeCollider3, d.cakeCollider4 };
		for (int i = 0; i < 4; i++)
		{
			// Each collider is 1.5 by 1 and they tile the cake in quarters: i 0 at (-0.75, 0.5), 1
			// at (0.75, 0.5), 2 at (-0.75, -0.5), 3 at (0.75, -0.5), together a 3 by 2 area.
			Place(cake[i].gameObject, d.fullCake, i % 2 == 0 ? -0.75f : 0.75f, i < 2 ? 0.5f : -0.5f);
			cake[i].size = new Vector3(1.5f, 1, 1);
		}
		// A prefab is an asset, not a live object: it waits under an inactive holder.
		Place(d.candiesPrefab, Child("prefabs", null, 0, 0), 0, 0).transform.parent.gameObject.SetActive(false);
		d.candiesPrefab.AddComponent<SpriteRenderer>();
		d.candiesPrefab.AddComponent<BoxCollider2D>().size = new Vector3(0.5f, 0.5f, 1);
		d.candiesPrefab.AddComponent<CandiesMotion>();
		CutCake[] slices = new CutCake[3];
		for (int i = 0; i < 3; i++)
		{
			slices[i] = Child($"slice[{i}]", d.eatCake, i - 1, 0).AddComponent<CutCake>();
			slices[i].myRenderer = slices[i].gameObject.AddComponent<SpriteRenderer>();
			slices[i].myRenderer.sprite = new Sprite { name = $"bitten[{i}]" };
			slices[i].myRenderer.enabled = false;
			slices[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector3(1, 2, 1);
			slices[i].gameObject.AddComponent<AudioSource>();
			slices[i].toBeDeactiveatedAlong = new SpriteRenderer[0];
		}
		// Every slice first gets an empty list so none is null; only slice 0 also lists slice 1's
		// renderer.
		slices[0].toBeDeactiveatedAlong = new[] { slices[1].myRenderer };
	}

	static void MakeScene(MakeCake.CakeFlavor flavor)
	{
		MakeCake m = Child("MakeCake", null, 0, 0).AddComponent<MakeCake>();
		manager = m;
		// With no size function every Object array field of MakeCake must already exist; a null
		// one would call the null function and throw.
		Wire(m, "", null);
		m.cakeFlavor = flavor;
		Hint(m.handTool);
		// The popup starts shown and popupOn is true, so ObjectMotion ignores presses while that
		// stays so.
		Popup(m.tutorialPopup, m.tutorialLabel, 1);
		m.tutorialLabel.text = "Let's bake a cake!";
		m.popupOn = true;
		m.flavorPanel.from = new Vector3(0, 0, 0);
		m.flavorPanel.to = Vector3.one;
		m.flavorPanel.tweenFactor = 1;
		m.flavorPanel.enabled = false;
		ObjectMotion[] ingredients = { m.oil, m.flour, m.egg, m.bakingPowder, m.sugar, m.milk };
		// The six ingredients stand in a row at y 3.5, x from -3 to 3 in steps of 1.2, each with a
		// default 1 by 1 collider so it can be tapped and dragged.
		for (int i = 0; i < 6; i++) Place(ingredients[i].gameObject, null, 1.2f * i - 3, 3.5f).AddComponent<BoxCollider2D>();
		Place(m.spoon.gameObject, null, 3, -2).AddComponent<BoxCollider2D>();
		// At the origin the pan's 3 by 2 bounds reach x ±1.5 and y ±1; ObjectMotion tests drops
		// against them.
		m.mixingPan.AddComponent<BoxCollider2D>().size = new Vector3(3, 2, 1);
		// At (0, 2) the oven's bounds cover y 1 to 3.
		Place(m.oven, null, 0, 2).AddComponent<BoxCollider2D>().size = new Vector3(3, 2, 1);
		m.oven.AddComponent<Oven>();
		Object.Destroy(m.mouldColllider.gameObject);
		// The wired mouldColllider object is destroyed and replaced by a 3D BoxCollider on
		// mouldForOven; while it is off, Run does not count the mould as clickable.
		m.mouldColllider = Place(m.mouldForOven.gameObject, null, 0, -3).AddComponent<BoxCollider>();
		m.mouldColllider.enabled = false;
		Place(m.mould, null, 0, -3);
		Place(m.pouringPan, null, 0, -1);
		foreach (MyMixtures f in m.flavours)
		{
			// The flavour's own objects are named after it, e.g. flavours[0].mixtures[2]; each
			// MyMixtures must already create its arrays, as no size is given.
			Wire(f, f.name + ".", null);
			Place(f.gameObject, m.mixingPan, 0, 0);
			foreach (GameObject g in f.mixtures) Place(g, f.gameObject, 0, 0).SetActive(false);
		}
		// Each of these arrays needs at least six entries, or this loop throws.
		for (int i = 0; i < 6; i++)
		{
			Place(m.mixtureInPouringPan[i].gameObject, m.pouringPan, 0, 0).SetActive(false);
			Place(m.pouringSprite[i].gameObject, m.pouringPan, 0, -1).SetActive(false);
			Place(m.mixtureInMould[i].gameObject, m.mould, 0, 0).SetActive(false);
		}
		Place(m.chocolateMouldForOven, m.oven, 0, 0).SetActive(false);
		Place(m.restCakeMouldForOven, m.oven, 0, 0).SetActive(false);
		// Hidden last, after their children were placed under them, so these items and everything
		// on them start out of play.
		foreach (GameObject g in new[] { m.spoon.gameObject, m.mould, m.mouldForOven.gameObject, m.oven, m.pouringPan })
			g.SetActive(false);
	}

	// Creates every object a public field of m refers to, named after the field; array entries
	// as field[i], with size(field) entries where the array is not made yet.
	static void Wire(Component m, string prefix, Func<string, int> size)
	{
		// Only public instance fields of an Object type, or arrays of one, are filled; other
		// fields keep their values.
		foreach (FieldInfo f in m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType, e = t.GetElementType();
			if (t.IsArray && typeof(Object).IsAssignableFrom(e))
			{
				// An array the component already made keeps its length but gets new entries; only
				// a null one is sized by size.
				Array a = (Array)f.GetValue(m) ?? Array.CreateInstance(e, size(f.Name));
				// With prefix "" and field cakeElements, entry 2 is named cakeElements[2].
				for (int i = 0; i < a.Length; i++) a.SetValue(Make(e, $"{prefix}{f.Name}[{i}]"), i);
				f.SetValue(m, a);
			}
			else if (typeof(Object).IsAssignableFrom(t)) f.SetValue(m, Make(t, prefix + f.Name));
		}
	}

	// Sprites are blank placeholders; every scene object can play a sound.
	static object Make(Type t, string name)
	{
		// A Sprite is not a component, so no GameObject is made for it.
		if (t == typeof(Sprite)) return new Sprite { name = name };
		GameObject g = Child(name, null, 0, 0);
		g.AddComponent<AudioSource>();
		return t == typeof(GameObject) ? g : g.AddComponent(t);
	}

	static GameObject Child(string name, GameObject parent, float x, float y)
	{
		return Place(new GameObject(name), parent, x, y);
	}

	static GameObject Place(GameObject g, GameObject parent, float x, float y)
	{
		// Parent first, then position, so x and y are relative to the parent; a null or destroyed
		// parent makes g a root.
		g.transform.parent = parent ? parent.transform : null;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	// The hint hand's clips last a second and end with the hand hidden.
	static GameObject Hint(GameObject hand)
	{
		Animation clip = hand.AddComponent<Animation>();
		clip.endHidden = true;
		return hand;
	}

	// The popup slides between (0, 7), off screen, and (0, 3); shown is 0 or 1.
	static void Popup(TweenPosition popup, UILabel label, float shown)
	{
		popup.from = new Vector3(0, 7, 0);
		popup.to = new Vector3(0, 3, 0);
		popup.duration = 0.5f;
		popup.tweenFactor = shown;
		// Factor and position are kept in step so a later play starts from the matching end: shown
		// 1 puts the popup at (0, 3).
		popup.transform.localPosition = shown > 0 ? popup.to : popup.from;
		popup.enabled = false;
		Place(label.gameObject, popup.gameObject, 0, 0);
	}

	public static void Run(string line)
	{
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// The invariant culture makes 1.5 parse the same under any locale.
		Func<int, float> number = i => float.Parse(a[i], CultureInfo.InvariantCulture);
		if (a.Length == 0) return;
		switch (a[0])
		{
			case "pref": PlayerPrefs.SetInt(a[1], int.Parse(a[2])); return;
			// wait S plays round(S / 0.02) frames at the stub's fixed frame time, e.g. wait 1
			// plays 50 frames.
			case "wait": FrameLoop.Play(number(1)); return;
			// The key is down for exactly one frame, since Step clears it at its end; a key other
			// than escape skips this case and is looked up as an object name.
			case "key" when a[1] == "escape": Input.keyDown = KeyCode.Escape; FrameLoop.Step(); return;
			case "show" when a.Length == 1: Console.WriteLine($"level {Application.loadedLevel}, volume {AudioListener.volume}"); return;
			case "press":
				// press NAME METHOD: METHOD must be a public method of the manager taking no
				// arguments; an unknown one falls through to the name lookup.
				MethodInfo method = manager.GetType().GetMethod(a[2]);
				if (method == null) break;
				// An NGUI button: its trigger runs the scene manager's method on click.
				GameObject button = new GameObject(a[1]);
				button.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => method.Invoke(manager, null)));
				button.SendMessage("OnClick");
				// Destroyed after its click so the throwaway button does not stay in
				// FrameLoop.objects for later lookups.
				Object.Destroy(button);
				return;
		}
		// The newest object with the name wins over older ones of the same name; a one-word
		// command uses its own word as the name.
		GameObject g = FrameLoop.objects.FindLast(o => o.name == a[Math.Min(1, a.Length - 1)]);
		Collider collider = g ? g.GetComponent<Collider>() : null;
		// Clickable means active in the hierarchy with an enabled collider of any kind, 2D or 3D.
		bool clickable = g && g.activeInHierarchy && collider != null && collider.enabled;
		// Without a matching object nothing matches here and the line is reported as an unknown
		// name or command.
		switch (g ? a[0] : "")
		{
			case "show": Console.WriteLine(g.ToString()); return;
			case "move": g.transform.position = new Vector3(number(2), number(3), g.transform.position.z); return;
			case "tap" when clickable:
				Input.mousePosition = Camera.main.WorldToScreenPoint(g.transform.position);
				g.SendMessage("OnMouseDown");
				g.SendMessage("OnMouseUp");
				return;
			case "drag" when clickable:
				Input.mousePosition = Camera.main.WorldToScreenPoint(g.transform.position);
				g.SendMessage("OnMouseDown");
				// The drag ends at world (x, y) at the object's own depth, reached in a single
				// OnMouseDrag.
				Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(number(2), number(3), g.transform.position.z));
				g.SendMessage("OnMouseDrag");
				g.SendMessage("OnMouseUp");
				return;
			case "tap":
			case "drag": Console.WriteLine(a[1] + " can't be clicked"); return;
		}
		Console.WriteLine((g ? "unknown command: " : "unknown name or command: ") + line);
	}
}
