/*
 * Builds the game's scenes in code as Unity's scene files hold them: objects with their
 * components, the values set in the inspector and the references between them. The art is blank
 * placeholder sprites at 100 pixels a unit. UI objects sit at their screen pixel positions, as on
 * a screen-space canvas. This file has the helpers and the "Loading" scene; GameScene.cs and
 * Prefabs.cs build "Game".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
	const float PIXELS_PER_UNIT = 100f;

	// What the host reads for its state line.
	public static Text LoadingText;
	public static Image Promo;
	public static Text AbilityText;
	public static readonly List<GameObject> Panels = new List<GameObject>();

	public static void BuildLoading()
	{
		GameObject camera = Node("Main Camera", null, 0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 5;

		GameObject analytics = Node("GoogleAnalytics", null, 0, 0);
		analytics.AddComponent<GoogleAnalyticsV3>();

		GameObject store = Node("IAPStoreFront", null, 0, 0);
		IAPStoreFront store_front = store.AddComponent<IAPStoreFront>();
		setPrivate(store_front, "m_android_public_key", "BOUNCE_GOOGLE_PLAY_PUBLIC_KEY");
		setPrivate(store_front, "m_ios_product_ids", new string[] { "Remove_Ads", "FezHat", "TierOne", "tiertwo", "tierthree", "tierfour" });
		setPrivate(store_front, "m_android_product_ids", new string[] { "remove_ads", "fez_hat", "tier_one", "tier_two", "tier_three", "tier_four" });

		GameObject statue = Node("Statue", null, 0, -2.5f);
		Draw(statue, 120, 240, 10);

		Transform canvas = UiNode("Canvas", null, 640, 360, 1280, 720).transform;
		LoadingText = Label("LoadingText", canvas, 640, 100, "LOADING", 48);

		// The promo image and its close icon: their colliders take the touches (sized and switched
		// on by CrossAppPromo when it shows the promo).
		GameObject background = UiNode("PromoBackground", canvas, 640, 360, 1280, 720);
		background.AddComponent<Image>().color = new Color(0, 0, 0, 0.7f);
		GameObject promo = UiNode("Promo", canvas, 640, 360, 480, 320);
		Promo = promo.AddComponent<Image>();
		Box(promo, 480, 320, true).enabled = false;
		GameObject close = UiNode("PromoClose", promo.transform, 900, 540, 48, 48);
		close.AddComponent<Image>();
		Box(close, 48, 48, true).enabled = false;
		CrossAppPromo cross_app_promo = promo.AddComponent<CrossAppPromo>();
		cross_app_promo.m_close_button = close.transform;
		cross_app_promo.m_background = background.transform;
		cross_app_promo.m_camera = camera.GetComponent<Camera>();

		GameObject setup = Node("SetupScreen", null, 0, 0);
		SetupScreenController controller = setup.AddComponent<SetupScreenController>();
		controller.m_loading_text = LoadingText;
		controller.m_statue_graphic = statue;
		controller.m_cross_app_promo = cross_app_promo;
		controller.m_next_level = "Game";
		controller.m_google_analytics = analytics;
		controller.m_target_frame_rate = 60;
	}

	// An object at a local position under the parent (or at a world position at the root).
	static GameObject Node(string name, Transform parent, float x, float y, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// A UI object (with a RectTransform) at a screen pixel position.
	static GameObject UiNode(string name, Transform parent, float x, float y, float width, float height)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.position = new Vector3(x, y, 0);
		((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
		return go;
	}

	// A blank placeholder sprite, pivot at its centre.
	static Sprite Art(int width, int height)
	{
		return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), PIXELS_PER_UNIT);
	}

	static Sprite[] Arts(int count, int width, int height)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = Art(width, height);
		return sprites;
	}

	static SpriteRenderer Draw(GameObject go, int width, int height, int order)
	{
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = Art(width, height);
		renderer.sortingOrder = order;
		return renderer;
	}

	static Material Paint(string name)
	{
		return new Material { name = name, mainTexture = new Texture2D(128, 128) };
	}

	static AudioClip Sound(string name)
	{
		return new AudioClip { name = name };
	}

	static BoxCollider2D Box(GameObject go, float width, float height, bool trigger, PhysicsMaterial2D material = null)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		box.sharedMaterial = material;
		return box;
	}

	static Rigidbody2D Body(GameObject go, bool kinematic, float gravity)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.isKinematic = kinematic;
		body.gravityScale = gravity;
		return body;
	}

	static Text Label(string name, Transform parent, float x, float y, string text, int size)
	{
		Text label = UiNode(name, parent, x, y, Math.Max(160, text.Length * size), size * 2).AddComponent<Text>();
		label.text = text;
		label.fontSize = size;
		return label;
	}

	static Button ButtonNode(string name, Transform parent, float x, float y, string caption, Action on_click)
	{
		GameObject go = UiNode(name, parent, x, y, 200, 90);
		go.AddComponent<Image>().sprite = Art(200, 90);
		Button button = go.AddComponent<Button>();
		if (on_click != null)
			button.onClick.AddListener(on_click);
		if (caption != null)
			Label(name + "Caption", go.transform, x, y, caption, 28);
		return button;
	}

	static Toggle ToggleNode(string name, Transform parent, float x, float y, string caption, Action on_change)
	{
		GameObject go = UiNode(name, parent, x, y, 90, 90);
		go.AddComponent<Image>().sprite = Art(90, 90);
		Toggle toggle = go.AddComponent<Toggle>();
		toggle.onValueChanged.AddListener(value => on_change());
		Label(name + "Caption", go.transform, x + 200, y, caption, 28);
		return toggle;
	}

	// For the [SerializeField] private fields an inspector shows.
	static void setPrivate(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
