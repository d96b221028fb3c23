// The typed commands of the start, one a line: they stand in for the mouse, the keyboard and the screen.
// click NAME, drag FROM TO, type NAME TEXT, key KEY[+KEY...], wait SECONDS, look (see README). NAME is an
// active object's name, or the end of its path ("formOptions/btOk"), with "#N" the Nth of that name; a board cell is "C,R". Between
// commands the frames run until the game takes input again, and each error it logs is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
	// The board's characters by TipoToken value; a plain token shows its colour number (TokenID).
	const string Kinds = "?RSVXMKKKKLLLLDBT########IEEEEEPPPPPP*";

	/// <summary>Reads commands until the input ends or the game quits; prints each error the game logs and each
	/// address it opens (in a browser, on a device).</summary>
	public static void Run(TextReader input)
	{
		int errors = Host.Errors.Count, urls = Host.OpenedUrls.Count;
		for (string line; !Host.QuitRequested && (line = input.ReadLine()) != null;)
		{
			var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line.Trim());
			if (Do(words))
				Settle();
			for (; errors < Host.Errors.Count; errors++)
				Console.WriteLine("Error: " + Host.Errors[errors]);
			for (; urls < Host.OpenedUrls.Count; urls++)
				Console.WriteLine("Opened " + Host.OpenedUrls[urls]);
		}
		if (Host.QuitRequested)
			Console.WriteLine("The game quit.");
	}

	/// <summary>Runs a command; true when it gave input or time to the game.</summary>
	static bool Do(string[] w)
	{
		int n = w.Length - 1;
		GameObject from, to;
		switch (w[0])
		{
			case "click" when n == 1:
				return Find(w[1], out from) && Press(from, from);
			case "drag" when n == 2:
				return Find(w[1], out from) && Find(w[2], out to) && Press(from, to);
			case "type" when n == 2:
				return Find(w[1], out from) && Type(from, w[2]);
			case "key" when n == 1:
				return Key(w[1].Split('+'));
			case "wait" when n == 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
				Host.Run(seconds);
				return true;
			case "look" when n == 0:
				Look();
				return false;
			default:
				Console.WriteLine("Unknown command: " + string.Join(" ", w));
				return false;
		}
	}

	/// <summary>The field focused and the text typed into it, as an interactable field takes it.</summary>
	static bool Type(GameObject go, string text)
	{
		var field = go.GetComponent<TMP_InputField>();
		if (field == null)
			Console.WriteLine(go.name + " is no input field");
		else if (field.interactable)
		{
			field.ActivateInputField();
			field.text = text;
			Host.Frame();
		}
		return field != null;
	}

	/// <summary>The keys held together for a frame, then released.</summary>
	static bool Key(string[] names)
	{
		var unknown = names.FirstOrDefault(k => !Enum.GetNames(typeof(KeyCode)).Contains(k));
		if (unknown != null)
		{
			Console.WriteLine("Unknown key: " + unknown);
			return false;
		}
		var keys = names.Select(Enum.Parse<KeyCode>).ToList();
		keys.ForEach(Host.Press);
		Host.Frame();
		keys.ForEach(Host.Release);
		Host.Frame();
		return true;
	}

	/// <summary>The active object named so or whose path ends so; "C,R" is the board's cell Tabs[C, R]; "NAME#N" the
	/// Nth control of that name that look lists.</summary>
	static bool Find(string name, out GameObject found)
	{
		var cell = name.Split(',');
		var tabs = Board.board != null ? Board.board.Tabs : null;
		var place = name.Split('#');
		if (tabs != null && cell.Length == 2 && int.TryParse(cell[0], out int c) && int.TryParse(cell[1], out int r)
			&& c >= 0 && r >= 0 && c < tabs.GetLength(0) && r < tabs.GetLength(1))
			found = tabs[c, r].gameObject;
		else if (place.Length == 2 && int.TryParse(place[1], out int n))
			found = Controls().Where(go => Named(go, place[0])).ElementAtOrDefault(n - 1);
		else
		{
			var named = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => Named(go, name) && Shown(go, false)).ToList();
			found = named.FirstOrDefault(Reachable);
			if (found == null && named.Count > 0)
			{
				Console.WriteLine(name + " is behind the dialog " + Overlay(named[0]).GetComponentInParent<Dialog>().name);
				return false;
			}
		}
		if (found == null)
			Console.WriteLine("No active object named " + name);
		return found != null;
	}

	/// <summary>What takes the pointer in front of `go`: the full-screen overlay of the topmost open dialog that
	/// has one (it takes Unity's raycast), unless `go` is in that dialog or one above it.</summary>
	static GameObject Overlay(GameObject go)
	{
		foreach (var dialog in Enumerable.Reverse(Dialogs.Modals).Where(d => d != null))
		{
			for (var t = go.transform; t != null; t = t.parent)
				if (t == dialog.transform)
					return null;
			if (dialog.Black != null && dialog.Black.gameObject.activeInHierarchy)
				return dialog.Black.gameObject;
		}
		return null;
	}

	/// <summary>UI behind a dialog's overlay cannot be pointed at; a 2D collider in the world can (Unity's mouse
	/// events ignore the UI), with the UI pointer then over the overlay.</summary>
	static bool Reachable(GameObject go) => go.GetComponent<Collider2D>() != null || Overlay(go) == null;

	static bool Named(GameObject go, string name) => go.name == name || Path(go).EndsWith("/" + name);

	static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

	/// <summary>The left button pressed on `from`, the pointer moved to `to` and rested there, then released.</summary>
	static bool Press(GameObject from, GameObject to)
	{
		PointAt(from);
		Host.MouseDown(0);
		Host.Frame();
		if (to != from)
		{
			PointAt(to);
			Host.Run(0.1f);
		}
		Host.MouseUp(0);
		Host.Frame();
		return true;
	}

	/// <summary>The pointer on the object: on its collider for one the mouse hits in the world (board, village),
	/// the UI pointer then over what covers it; else over it as UI.</summary>
	static void PointAt(GameObject go)
	{
		Host.MousePosition = go.transform.position;
		Host.PointerOver = go.GetComponent<Collider2D>() != null ? Overlay(go) : go;
	}

	/// <summary>Runs frames until the game takes input again (at most half a minute): for 1.25 s nothing has blocked
	/// the UI and, on a board in play, no token has moved, appeared, died or been held (a second's gap between two
	/// blocks is not yet the end).</summary>
	static void Settle()
	{
		for (int frame = 0, still = 0; frame < 30 * 60; frame++)
		{
			var board = Board.board != null && Board.board.isActiveAndEnabled && !Board.board.EditorMode ? Board.board : null;
			bool idle = !Main.main.IsUiBlocked && UIDisableInput.Enabled && (board == null || board.ParadoTickCount > 0.5f
				&& board.TokenList.All(k => !k.Morrendo && !k.Aparecendo && !k.AnimandoTween && !k.Blocked && k.EmMovimento == 0));
			still = idle ? still + 1 : 0;
			if (still > 75)
				return;
			Host.Frame();
		}
	}

	static void Look()
	{
		Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
		Console.WriteLine("Dialogs: " + (Dialogs.HasModals ? string.Join(", ", Dialogs.Modals.Where(d => d != null).Select(d => d.name)) : "none"));
		foreach (var graphic in Object.FindObjectsOfType<Graphic>().Where(g => g.enabled && g.color.a > 0 && Shown(g.gameObject)))
			if (graphic is TMP_Text label && label.maxVisibleCharacters > 0 && !string.IsNullOrEmpty(label.text))
				Console.WriteLine("Label " + label.name + ": " + label.text.Substring(0, Math.Min(label.text.Length, label.maxVisibleCharacters)).Replace("\n", " / "));
			else if (graphic is Image image && image.sprite != null)
				Console.WriteLine("Image " + image.name + ": " + image.sprite.name);
		var controls = Controls();
		// A name that repeats is shown with its place among those of that name: NAME#N.
		var names = controls.Select((go, i) => controls.Count(o => o.name == go.name) == 1 ? go.name
			: go.name + "#" + controls.Take(i + 1).Count(o => o.name == go.name)).ToList();
		Console.WriteLine("Buttons: " + (controls.Any() ? string.Join(", ", controls.Select((go, i) => Control(go, names[i]))) : "none"));
		var tabs = Board.board != null ? Board.board.Tabs : null;
		if (tabs == null)
			return;
		// The editor draws every cell, a hidden one as a grid square.
		var cells = tabs.Cast<BoardTab>().Where(t => t.Visible || Board.board.EditorMode).ToList();
		if (cells.Count == 0)
			return;
		int c0 = cells.Min(t => t.Coluna), c1 = cells.Max(t => t.Coluna), r0 = cells.Min(t => t.Linha), r1 = cells.Max(t => t.Linha);
		Console.WriteLine($"Board (columns {c0}-{c1} across, rows {r0}-{r1} down):");
		Console.WriteLine("   " + string.Concat(Enumerable.Range(c0, c1 - c0 + 1).Select(c => c % 10)));
		for (int r = r0; r <= r1; r++)
			Console.WriteLine($"{r,2} " + string.Concat(Enumerable.Range(c0, c1 - c0 + 1).Select(c => Cell(tabs[c, r]))));
		// What the cells show beside their tokens, and the hint arrow (the swap it points at, bobbing up to 50 units that way).
		Cells("Golden tiles", cells, t => t.SpriteTokenGold.gameObject.activeInHierarchy ? "" : null);
		Cells("Chains", cells, t => t.Token != null && t.Token.Obstacle.gameObject.activeInHierarchy && t.Token.PresoPattern == TabObstacle.Chain ? "" : null);
		Cells("Portals", cells, t => t.PortalINSprite.gameObject.activeInHierarchy
			? ">" + string.Concat(cells.Where(o => o.PortalOUT == t.PortalIN && o.PortalOUTSprite.gameObject.activeInHierarchy).Take(1).Select(Name)) : null);
		var hint = HintArrow.instance;
		if (hint != null && hint.gameObject.activeInHierarchy && hint.Arrow.color.a > 0)
		{
			var d = hint.Direction;
			var at = hint.transform.position - new Vector3(d == HintArrowDirection.Left ? -25 : d == HintArrowDirection.Right ? 25 : 0, d == HintArrowDirection.Up ? 25 : d == HintArrowDirection.Down ? -25 : 0, 0);
			Console.WriteLine("Hint: " + Name(cells.OrderBy(t => Vector2.Distance(t.transform.position, at)).First()) + " " + d);
		}
	}

	/// <summary>What can be clicked now, in the order look lists it.</summary>
	static List<GameObject> Controls() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => Shown(go) && Reachable(go) &&
		(go.GetComponents<MonoBehaviour>().Any(c => c.enabled && (c is Selectable || c is IPointerDownHandler || c is IPointerClickHandler))
		|| go.GetComponent<Collider2D>() != null && go.GetComponent<Token>() == null && go.GetComponent<BoardTab>() == null)).ToList();

	static string Name(BoardTab tab) => tab.Coluna + "," + tab.Linha;

	/// <summary>One line naming the cells that show this kind (`shows` gives what follows the cell's name, null for none).</summary>
	static void Cells(string kind, List<BoardTab> cells, Func<BoardTab, string> shows)
	{
		var shown = cells.Where(t => shows(t) != null).Select(t => Name(t) + shows(t)).ToList();
		if (shown.Count > 0)
			Console.WriteLine(kind + ": " + string.Join(" ", shown));
	}

	/// <summary>Neither it nor a parent is scaled to zero (nothing there is drawn or takes a click) or, when `faded` counts,
	/// faded out by a canvas group.</summary>
	static bool Shown(GameObject go, bool faded = true)
	{
		for (var t = go.transform; t != null; t = t.parent)
			if (t.localScale.x == 0 || t.localScale.y == 0 || faded && t.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha <= 0)
				return false;
		return true;
	}

	static string Control(GameObject go, string name)
	{
		var selectable = go.GetComponent<Selectable>();
		var state = selectable != null && !selectable.interactable ? "disabled"
			: selectable is Toggle toggle ? (toggle.isOn ? "on" : "off")
			: selectable is TMP_InputField field ? "\"" + field.text + "\""
			: selectable is Slider slider ? slider.value.ToString("0.0", CultureInfo.InvariantCulture)
			: go.GetComponent<LevelPowerUp>() is LevelPowerUp power && power.Locked.gameObject.activeInHierarchy ? "locked" : null;
		return state == null ? name : name + " [" + state + "]";
	}

	/// <summary>One character a cell: ' ' off the board ('+' in the editor), '-' locked, '.' empty, a plain token's colour, else its kind.</summary>
	static char Cell(BoardTab tab)
	{
		var token = tab.Token;
		if (!tab.Visible)
			return Board.board.EditorMode ? '+' : ' ';
		if (tab.Locked != 0 && tab.IsInvisibleOrLocked())
			return '-';
		if (token == null)
			return '.';
		if (token.Info.TipoToken == TipoToken.Token)
			return token.TokenID > 0 && token.TokenID < 10 ? (char)('0' + token.TokenID) : '?';
		return Kinds[(int)token.Info.TipoToken];
	}
}
