/*
 * The host's part of Bounce (what Unity's player does): registers the "Loading" and "Game" scenes,
 * loads "Loading", then reads input commands from standard input, one a line, and runs frames of
 * 1/60 s. It prints "[scene] NAME" on each scene load, "[state] NAME" on each game state event,
 * "[click] ..." for clicks and "screen: ..." for the state command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	/// <summary>
	/// Name of the last game state printed, or "-" before any state event. It suppresses repeats in
	/// onState and fills the state= field of the state line, and it is not reset when a scene loads
	/// again.
	/// </summary>
	static string s_state = "-";

	static int Main(string[] args)
	{
		UnityHost.DevelopmentBuild = Array.IndexOf(args, "--development") >= 0;
		// Subscribed before the first LoadScene so that the load of "Loading" can be reported as
		// well.
		UnityHost.SceneLoaded += onSceneLoaded;
		UnityHost.RegisterScene("Loading", Scenes.BuildLoading);
		UnityHost.RegisterScene("Game", Scenes.BuildGame);
		UnityHost.LoadScene("Loading");

		string line;
		// Reads until end of input or a quit command; Quit runs in both cases.
		while ((line = Console.ReadLine()) != null)
		{
			if (!run(line.Trim()))
				break;
		}
		UnityHost.Quit();
		return 0;
	}

	static void onSceneLoaded(string name)
	{
		Console.WriteLine("[scene] " + name);
		GameManager manager = GameManager.Instance;
		// Only a "Game" load with a live GameManager gets the state handlers; the Loading scene
		// reports scene loads alone.
		if (name != "Game" || manager == null)
			return;
		manager.m_pregame_event += () => onState(GameStateListener.GameState.PREGAME);
		manager.m_title_screen_event += () => onState(GameStateListener.GameState.TITLESCREEN);
		manager.m_playing_event += () => onState(GameStateListener.GameState.RUNNING);
		manager.m_pause_event += () => onState(GameStateListener.GameState.PAUSED);
		manager.m_resume_event += () => onState(GameStateListener.GameState.RESUMED);
		manager.m_postgame_event += () => onState(GameStateListener.GameState.GAME_OVER);
		manager.m_ingameshop_event += () => onState(GameStateListener.GameState.INGAMESHOP);
		manager.m_settings_event += () => onState(GameStateListener.GameState.SETTINGS);
	}

	// GameManager raises the title screen event every frame while on it: repeats are printed once.
	static void onState(GameStateListener.GameState state)
	{
		// States are compared by name. TITLESCREEN raised on three frames in a row prints once,
		// while PAUSED then RESUMED prints both.
		if (state.ToString() == s_state)
			return;
		s_state = state.ToString();
		Console.WriteLine("[state] " + s_state);
	}

	// Runs one command; false to stop.
	static bool run(string line)
	{
		// Main has already trimmed the line, so a line that passes this check holds at least one
		// word and words[0] exists.
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// The argument is the rest of the line after the command word, so "click Play Button"
		// gives "Play Button" and names with spaces work for click and answer.
		string argument = line.Substring(words[0].Length).Trim();
		try
		{
			switch (words[0].ToLowerInvariant())
			{
			case "seed":
				UnityHost.Seed(int.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "wait":
				// Converts seconds to frames at 60 a second. "wait 0.5" runs 30 frames; "wait
				// 0.01" gives 0.6, which rounds to 1 frame.
				runFrames((int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) * 60f));
				break;
			case "tap":
				// The pointer is held for one whole frame and released on the next, so the press
				// and the release fall on separate frames.
				UnityHost.SetPointer(true);
				runFrames(1);
				UnityHost.SetPointer(false);
				runFrames(1);
				break;
			case "press":
				// press and release only set the pointer; the change is seen when a later command
				// runs frames.
				UnityHost.SetPointer(true);
				break;
			case "release":
				UnityHost.SetPointer(false);
				break;
			case "touch":
				// A touch with fewer than two coordinates throws IndexOutOfRangeException and is
				// reported as a bad command below.
				UnityHost.AddTouch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
				runFrames(1);
				break;
			case "click":
				click(argument);
				break;
			case "answer":
				GameObject rate = GameObject.Find("RateManager");
				if (rate == null)
					Console.WriteLine("[answer] no rate dialog manager");
				else
					rate.SendMessage("RateDialogButtonPress", argument);
				break;
			case "state":
				Console.WriteLine(screen());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("[error] unknown command: " + line);
				break;
			}
		}
		catch (FormatException)
		{
			Console.WriteLine("[error] bad command: " + line);
		}
		catch (IndexOutOfRangeException)
		{
			Console.WriteLine("[error] bad command: " + line);
		}
		return true;
	}

	static void runFrames(int count)
	{
		for (int i = 0; i < count; i++)
			UnityHost.RunFrame();
	}

	// A click as the player makes it: a menu button (world-space sprite) gets OnMouseDown and
	// OnMouseUp while it is on screen and its collider is on; a button or toggle reacts while it is
	// interactable, active and under no CanvasGroup that blocks it.
	static void click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			Console.WriteLine("[click] " + name + " not found");
			return;
		}
		MenuButton menu_button = target.GetComponent<MenuButton>();
		Button button = target.GetComponent<Button>();
		Toggle toggle = target.GetComponent<Toggle>();
		// When an object carries more than one of these, a MenuButton wins over a Button, and a
		// Button over a Toggle. An object with none of them is reported as ignored.
		bool clickable = menu_button != null ? canClick(menu_button)
			: button != null ? canClick(button)
			: toggle != null && canClick(toggle);
		Console.WriteLine("[click] " + name + (clickable ? "" : " ignored"));
		if (!clickable)
			return;
		if (menu_button != null)
		{
			// Down, then up, as one click on a sprite.
			target.SendMessage("OnMouseDown");
			target.SendMessage("OnMouseUp");
		}
		else if (button != null)
			button.onClick.Invoke();
		else
			toggle.isOn = !toggle.isOn;
	}

	/// <summary>
	/// MenuButton's private m_locked flag, looked up once and read by reflection in canClick.
	/// </summary>
	static readonly FieldInfo s_menu_locked = typeof(MenuButton).GetField("m_locked", BindingFlags.Instance | BindingFlags.NonPublic);

	static bool canClick(MenuButton button)
	{
		Collider2D collider = button.collider2D;
		Renderer renderer = button.renderer;
		return button.enabled && button.gameObject.activeInHierarchy
			&& (collider == null || collider.enabled)
			&& renderer != null && renderer.isVisible
			&& !(bool)s_menu_locked.GetValue(button);
	}

	static bool canClick(Selectable control)
	{
		if (!control.interactable || !control.enabled || !control.gameObject.activeInHierarchy)
			return false;
		// Walks from the control itself up to the root. Any CanvasGroup on the way with
		// interactable off blocks the click.
		for (Transform t = control.transform; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && !group.interactable)
				return false;
		}
		return true;
	}

	// The on-screen values: texts shown, visible panels, the shop's item and cost, the frog's hat.
	static string screen()
	{
		GameManager manager = GameManager.Instance;
		// No GameManager means the Loading scene is up, so only its text and the promo are
		// reported.
		if (manager == null)
		{
			Text label = Scenes.LoadingText;
			return "screen: state=LOADING text=" + (label != null ? label.text : "-")
				+ " panels=" + (Scenes.Promo != null && Scenes.Promo.enabled && Scenes.Promo.gameObject.activeInHierarchy ? "Promo" : "-");
		}

		InGameShopManager shop = manager.GetComponent<InGameShopManager>();
		var panels = new List<string>();
		foreach (GameObject panel in Scenes.Panels)
		{
			CanvasGroup group = panel.GetComponent<CanvasGroup>();
			// A panel is listed when it is active and its own CanvasGroup, if it has one, is
			// interactable. "Panel" is cut from the name, so "ShopPanel" becomes "Shop", which is
			// what in_shop looks for.
			if (panel.activeInHierarchy && (group == null || group.interactable))
				panels.Add(panel.name.Replace("Panel", ""));
		}
		string tutorial = shown(manager.m_tutorial_text);
		if (tutorial != "-")
			panels.Add("Tutorial");
		bool in_shop = panels.Contains("Shop");

		string score = shown(manager.m_score_text);
		// When the running score text is hidden, the end-of-round score text is shown instead.
		if (score == "-")
			score = shown(manager.m_your_score_text);
		string cost = "-";
		if (in_shop)
		{
			// While the 2x message is showing, the cost is the fez price; otherwise it is the gem
			// cost.
			cost = shop.m_2x_message_text.gameObject.activeInHierarchy ? shown(shop.m_fez_price_text) : shown(shop.m_gem_cost_text);
		}

		return "screen: state=" + s_state
			+ " score=" + score
			+ " combo=" + shown(manager.m_combo_text)
			+ " gems=" + shown(manager.m_gems_text)
			+ " best=" + shown(manager.m_best_score_text)
			+ " panels=" + (panels.Count > 0 ? string.Join(",", panels) : "-")
			+ " shop=" + (in_shop ? "\"" + shop.m_item_name_text.text + "\"" : "-")
			+ " cost=" + cost
			+ " hat=" + shop.m_player.m_hat_state
			+ " ads_removed=" + (GameManager.AdsRemoved ? "true" : "false")
			+ " tutorial=" + (tutorial != "-" ? "\"" + tutorial + "\"" : "-")
			+ " ability=" + shown(Scenes.AbilityText);
	}

	static string shown(Text text)
	{
		// A missing, hidden or empty text gives "-". Newlines become spaces, so "GAME\nOVER" gives
		// "GAME OVER".
		if (text == null || !text.gameObject.activeInHierarchy || string.IsNullOrEmpty(text.text))
			return "-";
		return text.text.Replace("\n", " ").Trim();
	}
}
