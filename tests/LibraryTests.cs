/*
 * Drives the library through a simulated device the way a game would: each test resets the device,
 * builds UI entities, emitters or audio, advances frames or seconds through Host, and then checks
 * screen positions, mesh data, input states or stored prefs. The helpers at the top set up a fresh
 * UI root, create sized entities, measure where meshes land on the screen, and attach per-frame
 * scripts that question the library. The library keeps much of its state in statics, so each test
 * starts with Device.Reset, directly or through Ui. A few tests also put back statics they change,
 * such as the screen-size callback or the master music volume. Expected screen figures assume a
 * 640 by 1136 screen unless a test passes another size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ixraLor;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Jobs 15-22: the library on its own, built as a game builds its UI, then the rules they rest on.</summary>
public class LibraryTests
{
	// A test's own script: runs the given action in its Update, after the library's scripts.
	class EveryFrame : MonoBehaviour
	{
		/// <summary>
		/// The stored action runs once per frame; tests capture lists or counters in it, so results
		/// build up while Host advances frames.
		/// </summary>
		public Action Do;
		void Update() { Do(); }
	}

	/// <summary>
	/// Each call makes a new object, so registering twice runs two actions every frame; the name
	/// lets a test find the object later, as the EnableScripts test does with "tools".
	/// </summary>
	static EveryFrame Each(Action action, string name = "test_hands")
	{
		EveryFrame script = new GameObject(name).AddComponent<EveryFrame>();
		script.Do = action;
		return script;
	}

	// A fresh phone with the config read and the UI set up; gives a root pin with the given pivot.
	static UIPin Ui(UI_PIVOT pivot = UI_PIVOT.Centre, int width = 640, int height = 1136)
	{
		// The reset comes first so that the screen size, the input switch, the config and the UI
		// manager are all set on a clean device; LoadConfig runs before UIManager.Initialise.
		Device.Reset();
		Host.SetScreen(width, height);
		// Clears Controller's ignore flag, which the tap and press tests rely on being false.
		Controller._IsIgnore = false;
		Loader.LoadConfig();
		UIManager.Initialise();
		// The root pin has no parent and is named "pin"; other tests fetch it by that name through
		// UIManager.GetEntity.
		UIPin pin = UIManager.CreateEntity<UIPin>(null, "pin");
		pin._Pivot = pivot;
		return pin;
	}

	/// <summary>
	/// Size and position are in design units relative to the parent, and z is always 0; the screen
	/// tests convert them to pixels.
	/// </summary>
	static T Make<T>(UIEntity parent, string name, float width, float height, float x = 0, float y = 0) where T : UIPin
	{
		T entity = UIManager.CreateEntity<T>(parent, name);
		entity._Size = new Vector2(width, height);
		entity._Position = new Vector3(x, y);
		return entity;
	}

	/// <summary>
	/// Found by name each time it is read, so after a device reset it returns the current UI
	/// camera.
	/// </summary>
	static Camera UiCamera { get { return GameObject.Find("ui_camera").GetComponent<Camera>(); } }

	// The screen rectangle an entity's mesh covers: min and max corners.
	static (Vector2 min, Vector2 max) OnScreen(Component entity)
	{
		// Renderer bounds are in world space; projecting min and max through the UI camera gives
		// pixel corners, e.g. a centred 100 by 50 image spans (270, 543) to (370, 593).
		Bounds bounds = entity.GetComponent<MeshRenderer>().bounds;
		return (UiCamera.WorldToScreenPoint(bounds.min), UiCamera.WorldToScreenPoint(bounds.max));
	}

	/// <summary>
	/// Half a pixel of default tolerance absorbs float rounding in the projection; the failure
	/// message shows both vectors.
	/// </summary>
	static void Near(Vector2 expected, Vector2 actual, float tolerance = 0.5f)
	{
		Assert.True(Vector2.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");
	}

	// Names of the buttons touch 0 pressed and released on, as a game's Update asks the library.
	static List<string> DownUps()
	{
		// The list comes back empty and is filled later, one name for each frame in which touch 0
		// completes a press and release on the same button.
		List<string> seen = new List<string>();
		Each(() => {
			// The && chain short-circuits, so the button checks run only in frames where touch 0
			// has input, and GetUppedButton is called only once a down-up is confirmed.
			if (Controller.GetTouchControl(0) && UIManager.CheckButtonTouch(0) && UIManager.CheckButtonDownUp(0))
				seen.Add(UIManager.GetUppedButton(0).name);
		});
		return seen;
	}

	static GameObject[] LiveParticles()
	{
		// Only particles that are still active count, so a particle whose life has ended must be
		// deactivated or destroyed, not just hidden.
		return Host.Objects.Where(g => g.name == "particle" && g.activeInHierarchy).ToArray();
	}

	// ---- One test a job ----

	[Fact]
	public void Job15_ImageUnderAPinLandsWhereItsPivotAndPositionsSay()
	{
		// The top-left pivot anchors the pin at the screen's top-left corner; positive y is up, so
		// the negative y values move entities down the screen.
		UIPin pin = Ui(UI_PIVOT.TopLeft);
		pin._Position = new Vector3(10, -20);
		UIImage image = Make<UIImage>(pin, "image", 100, 50, 20, -30);
		Host.Step();
		// Centre: x = pin 10 + image 20 + half width 50 = 80; y = 1136 - pin 20 - image 30 - half
		// height 25 = 1061.
		Near(new Vector2(10 + 20 + 50, 1136 - 20 - 30 - 25), Host.ScreenPointOf(image.gameObject));
		// The lower-left corner is then at x 80 - 50 = 30 and y 1061 - 25 = 1036, which is 1136 -
		// 100.
		Near(new Vector2(30, 1136 - 100), OnScreen(image).min);
	}

	[Fact]
	public void Job16_AnimationEndsAndCallsItsDelegate()
	{
		// Ui() gives a centre pivot, so the image starts at the screen centre (320, 568).
		UIImage image = Make<UIImage>(Ui(), "image", 100, 100);
		UIAnimation animation = UIManager.CreateUIAnimation(image, "move");
		animation.Position.AddFrame(0, 0, 0);
		animation.Position.AddFrame(0.5f, 100, 0);
		int calls = 0;
		animation._WhenDoneType = UI_WHENDONE_TYPE.CallDelegate;
		animation._UIDelegate = () => calls++;
		animation.Play(UI_PLAYBACK_TYPE.Play, 0);
		// A quarter second is mid-clip, so the delegate must not have fired yet.
		Host.Run(0.25f);
		Assert.Equal(0, calls);
		// Another half second carries the clip well past its end; the delegate fires exactly once,
		// not once for every later frame.
		Host.Run(0.5f);
		Assert.Equal(1, calls);
		Assert.Equal(100f, image._Position.x);
		// The final screen centre is 320 + 100 = 420 across and still 568 up.
		Near(new Vector2(420, 568), Host.ScreenPointOf(image.gameObject));
	}

	[Fact]
	public void Job17_TapOnAButtonReadsAsDownUpOnIt()
	{
		// The button sits 200 units below the centre and the plain image 200 above, so the second
		// tap at y 568 + 200 lands on the image.
		UIImage button = Make<UIImage>(Ui(), "ok", 200, 100, 0, -200);
		button._IsButton = true;
		Make<UIImage>(UIManager.GetEntity("pin"), "not_a_button", 200, 100, 0, 200);
		// One step lays the entities out before their screen points are read.
		Host.Step();
		List<string> seen = DownUps();
		Host.Tap(Host.ScreenPointOf(button.gameObject));
		Host.Tap(new Vector2(320, 568 + 200));
		// Only the flagged button reports a down-up; the tap on the plain image yields nothing.
		Assert.Equal(new[] { "ok" }, seen);
	}

	[Fact]
	public void Job18_OkCancelPopupReportsCancel()
	{
		Ui();
		// Locale is set up before Popup, since the OK label below is checked against a Locale
		// string.
		Locale.Initialise(null);
		Popup.Initialise();
		Popup.SetOkCanclePopup(MiscConstant.POPUP_HEIGHT, "Sure?");
		Host.Step();
		List<POPUP_STATE> states = new List<POPUP_STATE>();
		Each(() => {
			// Touch input is read before the popup is asked for its state in the same frame, as a
			// game's Update would do.
			Controller.GetTouchControl(0);
			POPUP_STATE state = Popup.GetControl();
			if (state != POPUP_STATE.None) states.Add(state);
		});
		Assert.Equal("Cancel", Popup._CancleText._Text);
		Assert.Equal(Locale.GetString(MiscVariable._OkTextIndex), Popup._OkText._Text);
		Assert.Equal("Sure?", Popup._Text._Text);
		Host.Tap(Host.ScreenPointOf(Popup._CancleButton.gameObject));
		Assert.Equal(new[] { POPUP_STATE.Cancle }, states);
		// After reporting the cancel, the popup has closed itself.
		Assert.False(Popup.CheckActive());
	}

	[Fact]
	public void Job19_AudioListPlaysTheClipOfAKeyAfterAFade()
	{
		Device.Reset();
		Audio.Initialise();
		// The audio object holds two sources: the first plays the music, the second the one-shot
		// effects.
		AudioSource[] sources = GameObject.Find("audio").GetComponents<AudioSource>();
		AudioSource music = sources[0], effect = sources[1];
		// The music playing before is kept across device resets (statics), so two changes settle it.
		Audio.ChangeMusic(1);
		Host.Run(1);
		Audio.ChangeMusic(2);
		Host.Run(1);
		// Key 2 settles on music_normal, looping at the master volume once its fade is over.
		Assert.Equal("music_normal", music.clip.name);
		Assert.True(music.isPlaying && music.loop);
		Assert.Equal(MiscVariable._MusicMasterVolume, music.volume, 0.001f);
		Audio.ChangeMusic(3);
		// Three frames into the change to key 3 the old clip is still fading, so its volume lies
		// strictly between silence and the master volume.
		Host.Step(3);
		Assert.Equal("music_normal", music.clip.name);
		Assert.InRange(music.volume, 0.01f, MiscVariable._MusicMasterVolume - 0.01f);
		// Within a second the fade has finished, key 3's music_reverse has started and its volume
		// is back at the master volume.
		Host.Run(1);
		Assert.Equal("music_reverse", music.clip.name);
		Assert.Equal(MiscVariable._MusicMasterVolume, music.volume, 0.001f);
		Audio.PlayEffect(3);
		// Effect key 3 plays on the second source as a one-shot of effect_bonus.
		Assert.Equal("effect_bonus", effect.lastOneShot.name);
	}

	[Fact]
	public void Job20_WiggleShakesTheCameraAndReturnsItToItsBase()
	{
		Ui();
		Transform camera = Camera.main.transform;
		Vector3 basePoint = camera.localPosition;
		Wiggler.MakeWiggle(0);
		// The largest distance from the base over ten frames is kept, rather than a single
		// frame's, since a jagged shake can pass back through the base point.
		float farthest = 0;
		for (int i = 0; i < 10; i++)
		{
			Host.Step();
			farthest = Mathf.Max(farthest, (basePoint - camera.localPosition).magnitude);
		}
		// wiggle 0: jagged, magnitude 0.02, 0.3 s, 4 times.
		Assert.InRange(farthest, 0.001f, 0.0201f);
		// Half a second outlasts the 0.3 s wiggle, so the camera must be back at its base.
		Host.Run(0.5f);
		Assert.Equal(basePoint, camera.localPosition);
	}

	[Fact]
	public void Job21_EmitterParticlesComeMoveAndGo()
	{
		Device.Reset();
		// The fields are set in the same frame that the component is added, before any Host step
		// runs it.
		EffectEmitter emitter = new GameObject("emitter").AddComponent<EffectEmitter>();
		emitter._EmitterPlayType = EMITTER_PLAY_TYPE.Once;
		emitter._EmissionDuration = 0.3f;
		// Emission lasts 0.3 s, with one particle every 0.1 s, and each particle lives 0.4 s.
		emitter._EmissionInterval = 0.1f;
		emitter._ParticleLifeTime = 0.4f;
		emitter._MovingType = EFFECT_MOVING_TYPE.Play;
		emitter._Velocity = new Vector3(1, 0, 0);
		Host.Run(0.3f);
		GameObject[] live = LiveParticles();
		// At 0.3 s two to four particles are alive, which leaves room for whether the first and
		// last ticks emit.
		Assert.InRange(live.Length, 2, 4);
		// With velocity (1, 0, 0) and no rotation, every live particle has moved right along x and
		// stayed at y 0.
		Assert.All(live, p => Assert.True(p.transform.position.x > 0 && p.transform.position.y == 0));
		Host.Run(1);
		// A second later every particle has outlived its 0.4 s life, and the once-only emitter has
		// switched itself off.
		Assert.Empty(LiveParticles());
		Assert.False(emitter.enabled);
	}

	[Fact]
	public void Job22_GetTokensSplitsQuotesAndDropsComments()
	{
		// Plain words give "m" and "1"; the double quotes keep the space in "a b"; "/" starts a
		// comment to the end of the line, dropping note, "not" a token; "e,2" splits at the comma;
		// ";", "{" and "}" come out as tokens of their own; the brackets round y are dropped; the
		// single quotes keep q "r whole, inner double quote included.
		string[] tokens = Text.GetTokens("m 1 \"a b\" 0.5 / note, \"not\" a token\r\ne,2;{x}\r\n(y) 'q \"r'");
		Assert.Equal(new[] { "m", "1", "a b", "0.5", "e", "2", ";", "{", "x", "}", "y", "q \"r" }, tokens);
		// The comment ends at the CRLF, so b is read from the next line.
		Assert.Equal(new[] { "a", "b" }, Text.GetTokens("a/ note\r\nb"));
		// A bare LF with no CR makes GetTokens return null instead of splitting.
		Assert.Null(Text.GetTokens("a\nb"));
	}

	// ---- 15. UI entities ----

	[Fact]
	public void EachPivotAnchorsToItsCornerOrEdge()
	{
		foreach (UI_PIVOT pivot in Enum.GetValues(typeof(UI_PIVOT)))
		{
			UIImage image = Make<UIImage>(Ui(pivot), "image", 100, 50);
			Host.Step();
			// The enum's values are read as a 3 by 3 grid: column = value % 3 runs left, centre,
			// right and row = value / 3 runs top, middle, bottom.
			int column = (int)pivot % 3, row = (int)pivot / 3;
			// For a 100 by 50 image the x minimum is 0, (640 - 100) / 2 = 270 or 640 - 100 = 540,
			// and the y minimum is 1136 - 50 = 1086, (1136 - 50) / 2 = 543 or 0.
			Vector2 min = new Vector2(new[] { 0, 270, 540 }[column], new[] { 1086, 543, 0 }[row]);
			Near(min, OnScreen(image).min);
			Near(min + new Vector2(100, 50), OnScreen(image).max);
		}
	}

	[Fact]
	public void ScreenBasedSizeAndPositionScaleEachAxisByTheScreen()
	{
		// Twice the design width, the same height: the plain scale stays 1.
		UIPin pin = Ui(UI_PIVOT.Centre, 1280, 1136);
		UIImage plain = Make<UIImage>(pin, "plain", 100, 100);
		UIImage wide = Make<UIImage>(pin, "wide", 100, 100);
		wide._IsScreenBaseSize = true;
		UIImage moved = Make<UIImage>(pin, "moved", 100, 100, 100, 100);
		moved._IsScreenBasePosition = true;
		Host.Step();
		// The plain image stays 100 by 100 pixels on the wider screen.
		Near(new Vector2(100, 100), OnScreen(plain).max - OnScreen(plain).min);
		// Screen-based size scales x by 1280 / 640 = 2 and y by 1136 / 1136 = 1, giving 200 by
		// 100.
		Near(new Vector2(200, 100), OnScreen(wide).max - OnScreen(wide).min);
		// Screen-based position scales the offset the same way: the centre (640, 568) plus (200,
		// 100).
		Near(new Vector2(640 + 200, 568 + 100), Host.ScreenPointOf(moved.gameObject));
		// From the world back to a screen-based position: each axis divided by its own scale.
		Vector2 screen = UIManager.GetMainCamera().WorldToScreenPoint(new Vector3(1, 1, 0));
		moved.WorldToUIPosition(new Vector3(1, 1, 0));
		// Only x is halved, since only the x scale is 2.
		Near(new Vector2(screen.x / 2, screen.y), moved._Position);
	}

	[Fact]
	public void ScreenSizeChangeLaysOutAgainAndCallsBackOnce()
	{
		UIImage image = Make<UIImage>(Ui(UI_PIVOT.TopRight), "image", 100, 50);
		int calls = 0;
		// The callback is a static, so it is cleared again after the check to keep it from firing
		// in other tests.
		UIManager.ScreenSizeChangeCallback = () => calls++;
		Host.Step();
		// The top-right pivot puts the image's upper-right corner on the screen's corner (640,
		// 1136).
		Near(new Vector2(640, 1136), OnScreen(image).max);
		// Switching to landscape; over three steps the callback must still fire only once.
		Host.SetScreen(1136, 640);
		Host.Step(3);
		UIManager.ScreenSizeChangeCallback = null;
		Assert.Equal(1, calls);
		// After the change the same corner follows the new top-right, (1136, 640).
		Near(new Vector2(1136, 640), OnScreen(image).max);
	}

	[Fact]
	public void PressSlidingOffOntoAnotherButtonPressesThatOneButIsNoDownUp()
	{
		UIPin pin = Ui();
		// The buttons are 300 units apart centre to centre and 200 wide, which leaves a gap of 100
		// between them.
		UIImage a = Make<UIImage>(pin, "a", 200, 100, -150, 0);
		UIImage b = Make<UIImage>(pin, "b", 200, 100, 150, 0);
		a._IsButton = b._IsButton = true;
		Host.Step();
		List<string> seen = DownUps();
		Host.PointerDown(Host.ScreenPointOf(a.gameObject));
		Host.Step(2);
		// A pressed button shows it by scaling below 1.
		Assert.True(a.transform.localScale.x < 1);
		Host.PointerMove(Host.ScreenPointOf(b.gameObject));
		Host.Step(2);
		// Sliding onto b returns a to full scale and presses b.
		Assert.Equal(1f, a.transform.localScale.x);
		Assert.True(b.transform.localScale.x < 1);
		Host.PointerUp();
		Host.Step(2);
		// The release is over b but the press began on a, so neither button reports a down-up.
		Assert.Empty(seen);
	}

	[Fact]
	public void AlphaMultipliesDownTheTree()
	{
		UIPin pin = Ui();
		UIImage parent = Make<UIImage>(pin, "parent", 100, 100);
		UIImage child = Make<UIImage>(parent, "child", 50, 50);
		UIText label = Make<UIText>(parent, "label", 30, 30);
		// The chained assignment sets pin, parent and child alpha to 0.5 each; the label keeps its
		// own alpha.
		pin._Colour.a = parent._Colour.a = child._Colour.a = 0.5f;
		Host.Step();
		Color[] colours = child.GetComponent<MeshFilter>().sharedMesh.colors;
		// Child vertex alpha = 0.5 × 0.5 × 0.5 = 0.125.
		Assert.All(colours, c => Assert.Equal(0.125f, c.a, 0.0001f));
		// A label's change of colour alone keeps the alpha from above.
		label._Colour = Color.red;
		// UpdateFamily applies the colour change at once, without waiting for a frame.
		label.UpdateFamily();
		// Red at alpha 1, times pin 0.5, times parent 0.5, gives alpha 0.25.
		Assert.Equal(new Color(1, 0, 0, 0.25f), label.GetComponent<TextMesh>().color);
		pin._Colour.a = 1;
		// With pin alpha raised to 1 and the tree updated from the pin, the child is 1 × 0.5 × 0.5
		// = 0.25.
		pin.UpdateFamily();
		Assert.Equal(0.25f, child.GetComponent<MeshFilter>().sharedMesh.colors[0].a, 0.0001f);
	}

	[Fact]
	public void WTagInTextBecomesALineBreak()
	{
		UIText text = UIManager.CreateEntity<UIText>(Ui(), "text");
		// Both the lower-case and the upper-case tag are replaced.
		text._Text = "one<w>two<W>three";
		Host.Step();
		Assert.Equal("one\ntwo\nthree", text.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void EveryEntityTypeBuildsAndLaysOutWithoutError()
	{
		UIPin pin = Ui();
		// Each type gets a feature switched on (button, animated sprite, fill amount, text) so
		// that more than its default build runs.
		Make<UIBoard>(pin, "board", 100, 100)._IsButton = true;
		Make<UIImage>(pin, "image", 100, 100)._IsButton = true;
		Make<UISprite>(pin, "sprite", 100, 100)._IsAnimateSprite = true;
		Make<UIFilledSprite>(pin, "filled", 100, 100)._FillAmount = 0.3f;
		Make<UIRound>(pin, "round", 100, 100)._IsButton = true;
		Make<UIRoundImage>(pin, "round_image", 100, 100);
		Make<UIText>(pin, "text", 30, 30)._Text = "text";
		Make<UIShadowText>(pin, "shadow", 30, 30)._Text = "shadow";
		Host.Step(5);
		// Host.Printed gathers logged lines; any line starting with "error" fails the test.
		Assert.DoesNotContain(Host.Printed, line => line.StartsWith("error"));
		Assert.Equal("shadow", UIManager.GetEntity("shadow").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void CopyEntityCopiesFieldsAndAnimationsUnderAnotherName()
	{
		UIPin pin = Ui();
		UISprite original = Make<UISprite>(pin, "sprite", 120, 60, 5, 6);
		// The fields are moved off their defaults, so a copy that skipped one would show it.
		original._Pivot = UI_PIVOT.Bottom;
		original._Texture = "popup_button";
		original._SpriteSize = new Vector2(1, 4);
		original._SpriteIndex = 2;
		original._IsButton = true;
		UIAnimation animation = UIManager.CreateUIAnimation(original, "fade");
		animation.Alpha.AddFrame(0, 1);
		animation.Alpha.AddFrame(1, 0);
		UISprite copy = UIManager.CopyEntity<UISprite>(original, "sprite");
		// The name clash is settled by adding "(copied)", and the lookup by "sprite" still returns
		// the original.
		Assert.Equal("sprite(copied)", copy.name);
		Assert.Same(original, UIManager.GetEntity("sprite"));
		// The copy is placed under the original's parent.
		Assert.Same(pin, copy.ParentEntity);
		Assert.Equal((original._Pivot, original._Position, original._Size, original._Texture, original._SpriteSize, original._SpriteIndex, original._IsButton),
			(copy._Pivot, copy._Position, copy._Size, copy._Texture, copy._SpriteSize, copy._SpriteIndex, copy._IsButton));
		UIAnimation copied = copy.GetAnimation("fade");
		// The animation is duplicated, not shared: the copy has its own keys and its own link back
		// to the copied entity.
		Assert.NotSame(animation, copied);
		Assert.Equal(2, copied.Alpha.FrameCount);
		Assert.Same(copy, copied.LinkedEntity);
		// Between round types the smoothness goes across; to an image nothing below the board does.
		UIRound round = Make<UIRound>(pin, "round", 50, 50);
		round._Smoothness = 12;
		Assert.Equal(12, UIManager.CopyEntity<UIRoundImage>(round, "round_image")._Smoothness);
		Assert.NotNull(UIManager.CopyEntity<UIImage>(round, "image"));
	}

	[Fact]
	public void ImageMeshCornersRunTopLeftTopRightBottomLeftBottomRightAndFaceTheCamera()
	{
		UIImage image = Make<UIImage>(Ui(), "image", 100, 50);
		Host.Step();
		Mesh mesh = image.GetComponent<MeshFilter>().sharedMesh;
		// Each vertex goes from local to world space through the transform, then to screen space
		// through the UI camera.
		Vector2[] corners = mesh.vertices.Select(v => (Vector2)UiCamera.WorldToScreenPoint(image.transform.TransformPoint(v))).ToArray();
		// Centred 100 by 50 image: left 320 - 50 = 270, right 370, top 568 + 25 = 593, bottom 543.
		Near(new Vector2(270, 593), corners[0]);
		Near(new Vector2(370, 593), corners[1]);
		Near(new Vector2(270, 543), corners[2]);
		Near(new Vector2(370, 543), corners[3]);
		// The texture stands upright: u runs left to right, v bottom to top.
		Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) }, mesh.uv);
		int[] triangles = mesh.triangles;
		// Two triangles make up the quad.
		Assert.Equal(6, triangles.Length);
		// Clockwise on the screen, as the camera sees front faces.
		for (int i = 0; i < 6; i += 3)
			Assert.True(Vector3.Cross(corners[triangles[i + 1]] - corners[triangles[i]], corners[triangles[i + 2]] - corners[triangles[i]]).z < 0);
	}

	[Fact]
	public void RoundButtonIsAFanHitInsideItsCircleOnly()
	{
		UIRound round = Make<UIRound>(Ui(), "round", 200, 200);
		// Smoothness 16 gives the collider 16 rim points round a centre vertex.
		round._Smoothness = 16;
		round._IsButton = true;
		Host.Step();
		int[] triangles = round.GetComponent<MeshCollider>().sharedMesh.triangles;
		// The fan starts from centre vertex 0 and the first two rim points.
		Assert.Equal(new[] { 0, 1, 2 }, triangles[..3]);
		// The last triangle closes the fan from rim point 16 back to rim point 1.
		Assert.Equal(new[] { 0, 16, 1 }, triangles[^3..]);
		List<string> seen = DownUps();
		// (410, 568) is 90 pixels from the centre, inside the radius of 100; (410, 658) is √(90² +
		// 90²) ≈ 127 away, outside the circle though still inside the 200 by 200 square.
		Host.Tap(new Vector2(320 + 90, 568));
		Host.Tap(new Vector2(320 + 90, 568 + 90));
		Assert.Equal(new[] { "round" }, seen);
	}

	[Fact]
	public void RoundImageKeepsItsColourWhenItsSmoothnessChanges()
	{
		UIRoundImage round = Make<UIRoundImage>(Ui(), "round", 100, 100);
		round._Colour = new Color(1, 0, 0, 0.5f);
		Host.Step();
		// Changing the smoothness rebuilds the mesh with another vertex count.
		round._Smoothness = 20;
		Host.Step();
		// Every vertex of the rebuilt mesh keeps the half-alpha red.
		Assert.All(round.GetComponent<MeshFilter>().sharedMesh.colors, c => Assert.Equal(new Color(1, 0, 0, 0.5f), c));
	}

	[Fact]
	public void ConfigSetsTheDesignSizeAndTheUICameraClear()
	{
		Device.Reset();
		// These are set before LoadConfig so the test can show that the config overwrites them.
		UIVariable._DefaultScreenWidth = 1136;
		UIVariable._DefaultScreenHeight = 640;
		UIVariable._IsUICameraClearSolidColour = false;
		Loader.LoadConfig();
		UIManager.Initialise();
		UIImage image = Make<UIImage>(UIManager.CreateEntity<UIPin>(null, "pin"), "image", 100, 100);
		Host.Step();
		// The config sets a portrait 640 by 1136 design, not the values written above.
		Assert.Equal((640f, 1136f), (UIVariable._DefaultScreenWidth, UIVariable._DefaultScreenHeight));
		// A 100 by 100 image comes out as 100 by 100 pixels, so the design size and the screen
		// agree.
		Near(new Vector2(100, 100), OnScreen(image).max - OnScreen(image).min);
		// The config's clear setting overrides the false written above.
		Assert.Equal(CameraClearFlags.SolidColor, UiCamera.clearFlags);
	}

	// ---- 16. Animations ----

	[Theory]
	[InlineData(UI_WRAP_MODE.Once, 100)]
	[InlineData(UI_WRAP_MODE.Infinite, 25)]
	[InlineData(UI_WRAP_MODE.PingPong, 75)]
	public void WrapModeDecidesWhereTheClipIsAfterItsEnd(UI_WRAP_MODE mode, float x)
	{
		UIImage image = Make<UIImage>(Ui(), "image", 100, 100);
		UIAnimation animation = UIManager.CreateUIAnimation(image, "move");
		// Position runs for 1 s, from x 0 to 100.
		animation.Position.AddFrame(0, 0, 0);
		animation.Position.AddFrame(1, 100, 0);
		// A clip that ends before the animation does: at 0.75 s it holds its end in every mode.
		animation.Alpha.AddFrame(0, 0);
		animation.Alpha.AddFrame(0.5f, 1);
		animation._WrapMode = mode;
		Host.Step();
		animation.Play(UI_PLAYBACK_TYPE.Play, 0);
		// Host.Run goes on another task with a 10 s limit, so a wrap mode that loops forever
		// inside one update fails here instead of hanging the test run.
		Assert.True(System.Threading.Tasks.Task.Run(() => Host.Run(0.75f)).Wait(10000), "the update never returned");
		Assert.Equal(1, image._Colour.a, 0.05f);
		Host.Run(0.5f);
		// After 1.25 s in all: Once holds the end at 100; Infinite wraps to 0.25 s, giving 25;
		// PingPong has run 0.25 s back from the end, giving 100 - 25 = 75. The tolerance of 2
		// covers frame steps.
		Assert.Equal(x, image._Position.x, 2f);
	}

	[Fact]
	public void EveryClipReachesItsLastKeyAndBackAndTheSpeedClipRunsTheClock()
	{
		UISprite sprite = Make<UISprite>(Ui(), "sprite", 100, 100);
		// A 2 by 2 sheet gives four frames, indices 0 to 3.
		sprite._SpriteSize = new Vector2(2, 2);
		UIAnimation animation = UIManager.CreateUIAnimation(sprite, "all");
		animation.Position.AddFrame(0, 0, 0);
		animation.Position.AddFrame(1, 40, 0);
		animation.Angles.AddFrame(0, 0, 0, 0);
		animation.Angles.AddFrame(1, 0, 0, 90);
		animation.Scale.AddFrame(0, 1, 1);
		animation.Scale.AddFrame(1, 2, 2);
		animation.Colour.AddFrame(0, 1, 1, 1);
		animation.Colour.AddFrame(1, 1, 0, 0);
		animation.Alpha.AddFrame(0, 1);
		animation.Alpha.AddFrame(1, 0.5f);
		animation.Sprite.AddFrame(0, 0);
		animation.Sprite.AddFrame(0.5f, 2);
		animation.Sprite.AddFrame(1, 3);
		// Twice the speed: the one-second clips end in half a second.
		animation.Speed.AddFrame(0, 2);
		animation.Speed.AddFrame(1, 2);
		animation.Play(UI_PLAYBACK_TYPE.Play, 0);
		// 0.6 s is a little more than the 0.5 s the doubled speed needs.
		Host.Run(0.6f);
		// The animation stops by itself at its end, and every channel sits on its last key.
		Assert.Equal(UI_PLAYBACK_TYPE.Stop, animation.PlayBackType);
		Assert.Equal(new Vector3(40, 0, 0), sprite._Position);
		Assert.Equal(90, sprite._Angles.z, 0.01f);
		Assert.Equal(new Vector2(2, 2), sprite._Scale);
		Assert.Equal(new Color(1, 0, 0, 0.5f), sprite._Colour);
		Assert.Equal(3, sprite._SpriteIndex);
		// The transform's rotation follows _Angles.
		Assert.Equal(90, sprite.transform.localEulerAngles.z, 0.01f);
		// Rewind from the natural start runs from the end back to the first keys.
		animation.Play(UI_PLAYBACK_TYPE.Rewind, 0);
		// Rewinding also takes 0.5 s, so after 0.25 s it is still running.
		Host.Run(0.25f);
		Assert.Equal(UI_PLAYBACK_TYPE.Rewind, animation.PlayBackType);
		// After 0.6 s in all it is back on the first keys.
		Host.Run(0.35f);
		Assert.Equal(new Vector3(0, 0, 0), sprite._Position);
		Assert.Equal(0, sprite._SpriteIndex);
	}

	[Fact]
	public void WhenDoneHidesDeactivatesDestroysRemovesOrCallsBack()
	{
		UIPin pin = Ui();
		int calls = 0;
		// One image for each when-done type, named after its type so the destroyed one can be
		// looked up by name.
		UI_WHENDONE_TYPE[] types = { UI_WHENDONE_TYPE.DisenableRenderer, UI_WHENDONE_TYPE.DeactiveEntity, UI_WHENDONE_TYPE.DestroyEntity, UI_WHENDONE_TYPE.DestroyAnimation, UI_WHENDONE_TYPE.CallDelegate };
		UIImage[] images = types.Select(type => {
			UIImage image = Make<UIImage>(pin, type.ToString(), 100, 100);
			UIAnimation animation = UIManager.CreateUIAnimation(image, "done");
			animation.Alpha.AddFrame(0, 0);
			animation.Alpha.AddFrame(0.1f, 1);
			animation._WhenDoneType = type;
			// Every animation gets the delegate, but only the CallDelegate type should call it.
			animation._UIDelegate = () => calls++;
			animation.Play(UI_PLAYBACK_TYPE.Play, 0);
			return image;
		}).ToArray();
		// 0.5 s is well past the 0.1 s clips.
		Host.Run(0.5f);
		Assert.False(images[0].renderer.enabled);
		Assert.False(images[1].Active);
		// Compared with the == operator, which for Unity objects also treats a destroyed object as
		// null.
		Assert.True(images[2] == null);
		Assert.Null(UIManager.GetEntity("DestroyEntity"));
		// DestroyAnimation removes the animation from its entity.
		Assert.Equal(0, images[3].UIAnimationCount);
		Assert.Equal(1, calls);
		// The CallDelegate image stays visible and active and keeps its animation.
		Assert.True(images[4].renderer.enabled && images[4].Active && images[4].UIAnimationCount == 1);
	}

	// ---- 17. Input ----

	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.WindowsPlayer)]
	public void ControllerReadsDownHoldMoveUpFromTouchOrMouse(RuntimePlatform platform)
	{
		// A touch platform and a desktop one: the same states must come from a finger and from the
		// mouse.
		Device.Reset(platform);
		Controller._IsIgnore = false;
		List<ControllerState> states = new List<ControllerState>();
		Each(() => { if (Controller.GetTouchControl(0)) states.Add(Controller.GetTouchState(0)); });
		Host.PointerDown(new Vector2(100, 100));
		// Two frames held down: the first reads Down, the second Hold.
		Host.Step(2);
		Host.PointerMove(new Vector2(120, 100));
		Host.Step();
		Host.PointerUp();
		// Two frames after the release give a single Up, so the second frame reports no input.
		Host.Step(2);
		Assert.Equal(new[] { ControllerState.Down, ControllerState.Hold, ControllerState.Move, ControllerState.Up }, states);
	}

	[Fact]
	public void AFingerLeftDownAfterTheFirstLiftsIsReadByItsId()
	{
		Device.Reset();
		// The simulated finger carries id 1, like a finger still down after the one with id 0 has
		// lifted.
		Host.FingerId = 1;
		List<ControllerState> states = new List<ControllerState>();
		Each(() => { if (Controller.GetTouchControl(1)) states.Add(Controller.GetTouchState(1)); });
		Host.Tap(new Vector2(100, 100));
		// Reading by id 1 sees the whole tap even though no finger 0 exists.
		Assert.Equal(new[] { ControllerState.Down, ControllerState.Up }, states);
	}

	// ---- 18. Popups ----

	[Fact]
	public void EachPopupTypeShowsItsOwnButtons()
	{
		Ui();
		Locale.Initialise(null);
		// Each entry opens one popup type; the expected strings list the visible parts for each
		// type in the same order.
		var shown = new Dictionary<POPUP_TYPE, Action> {
			{ POPUP_TYPE.Ok, () => Popup.SetOkPopup(350, "a") },
			{ POPUP_TYPE.OkCancle, () => Popup.SetOkCanclePopup(350, "b") },
			{ POPUP_TYPE.OkCancleClose, () => Popup.SetOkCancleClosePopup(350, "c") },
			{ POPUP_TYPE.NoButton, () => Popup.SetNoButtonPopup(350, "d") },
			{ POPUP_TYPE.Loading, () => Popup.SetLoadingPopup(350) },
		};
		string[] expected = { "text ok", "text ok cancel", "text ok cancel close", "text", "loading" };
		int i = 0;
		foreach (var open in shown)
		{
			open.Value();
			// Type reports the popup just opened, although the previous one was never closed.
			Assert.Equal(open.Key, Popup.Type);
			var parts = new (UIEntity entity, string name)[] { (Popup._Text, "text"), (Popup._OkButton, "ok"),
				(Popup._CancleButton, "cancel"), (Popup._CloseButton, "close"), (Popup._LoadingImage, "loading") };
			// The visible parts are named in a fixed order and joined, e.g. OkCancle shows "text
			// ok cancel".
			Assert.Equal(expected[i++], string.Join(" ", parts.Where(p => p.entity.Active).Select(p => p.name)));
		}
		Popup.ClosePopup();
		Assert.False(Popup.CheckActive());
	}

	[Fact]
	public void NoButtonPopupTurnsIntoAnErrorAfterThirtySeconds()
	{
		Ui();
		Locale.Initialise(null);
		// PlaySpeed is fixed at 1 for the timing below.
		MiscVariable.PlaySpeed = 1;
		Popup.SetNoButtonPopup(MiscConstant.POPUP_HEIGHT, "Connecting");
		Host.Run(29);
		// At 29 s the popup is still waiting.
		Assert.Equal(POPUP_TYPE.NoButton, Popup.Type);
		Host.Run(2);
		// Past 30 s it has become an OK popup with a general error message and a shown OK button.
		Assert.Equal(POPUP_TYPE.Ok, Popup.Type);
		Assert.Equal("Unknown error", Popup._Text._Text);
		Assert.True(Popup._OkButton.Active);
	}

	[Fact]
	public void LocaleFallsBackToEnglishForALanguageWithoutAFile()
	{
		Device.Reset();
		Locale.Initialise(SystemLanguage.French);
		// With no file for French, the language itself switches to English.
		Assert.Equal(SystemLanguage.English, Locale.Language);
		// Key 10000 gives "OK" in English; the unknown key -5 gives null.
		Assert.Equal("OK", Locale.GetString(10000));
		Assert.Null(Locale.GetString(-5));
	}

	// ---- 19. Audio ----

	[Fact]
	public void MusicAndEffectsOffAreKeptInThePrefsAndReadBack()
	{
		Device.Reset();
		Audio.ChangeMusic(1);
		Host.Run(1);
		AudioSource[] sources = GameObject.Find("audio").GetComponents<AudioSource>();
		Audio.TurnMusic(false);
		Audio.TurnEffect(false);
		// A second for the music to fade out to silence.
		Host.Run(1);
		Assert.Equal(0f, sources[0].volume);
		Audio.PlayEffect(0);
		// With effects off, PlayEffect plays nothing on the effect source.
		Assert.Equal(0, sources[1].oneShots);
		// Both switches are stored as 0; the default of 1 would come back if nothing had been
		// written.
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("system_turn_up_music", 1));
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("system_turn_up_effect", 1));
		// As at the next start: a new audio object reads the prefs.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("audio"));
		Audio.Initialise();
		// Both switches are read back as off.
		Assert.False(Audio.IsTurnUpMusic || Audio.IsTurnUpEffect);
	}

	[Fact]
	public void AnEffectFirstOfAllPlaysMusicTurnsBeforeATrackAndTheVolumeFollowsTheMaster()
	{
		Device.Reset();
		// The first audio call after the reset is an effect, and it still plays.
		Audio.PlayEffect(3);
		AudioSource[] sources = GameObject.Find("audio").GetComponents<AudioSource>();
		Assert.Equal("effect_bonus", sources[1].lastOneShot.name);
		Audio.TurnMusic(false);
		// Turning the music back on before any track is chosen leaves the source silent.
		Audio.TurnMusic(true);
		Host.Run(0.5f);
		Assert.Equal(0f, sources[0].volume);
		Audio.ChangeMusic(1);
		Host.Run(1);
		// The master volume is a static that SetMusicVolume may write, so it is saved here and put
		// back afterwards.
		float master = MiscVariable._MusicMasterVolume;
		Audio.SetMusicVolume(0.5f);
		Audio.SetMusicVolume(1);
		MiscVariable._MusicMasterVolume = master;
		// Track 1 is at full volume in the list.
		Assert.Equal(1f, sources[0].volume);
	}

	[Fact]
	public void CryptoPrefsGiveTheDefaultWhenUnsetAndStoreNeitherKeyNorNumberPlainly()
	{
		Device.Reset();
		// A temp file holds the prefs so the test can read what is stored; finally clears
		// PrefsFile and deletes the file whatever happens.
		string file = Path.GetTempFileName();
		try
		{
			Host.PrefsFile = file;
			// An unset key returns the given default.
			Assert.Equal(-7, CryptoPlayerPrefs.GetInt("best_score", -7));
			CryptoPlayerPrefs.SetInt("best_score", 123456);
			CryptoPlayerPrefs.SetInt("other", 1);
			Assert.Equal(123456, CryptoPlayerPrefs.GetInt("best_score", -7));
			string stored = File.ReadAllText(file);
			// Neither the key name nor the number appears as plain text in the file.
			Assert.DoesNotContain("best_score", stored);
			Assert.DoesNotContain("123456", stored);
		}
		finally
		{
			Host.PrefsFile = null;
			File.Delete(file);
		}
	}

	// ---- 20. Wiggle ----

	[Fact]
	public void RandomWiggleFromAComponentAlreadyOnTheCameraEndsAtBaseAndAnUnknownKeyDoesNothing()
	{
		Ui();
		// As a scene may place it.
		Camera.main.gameObject.AddComponent<Wiggler>();
		// Initialise runs after the component was added by hand, and MakeWiggle then works through
		// that component.
		Wiggler.Initialise();
		Transform camera = Camera.main.transform;
		Vector3 basePoint = camera.localPosition;
		// Setting 9 is written into the component: random noise, 0.05 on both axes, 0.2 s,
		// frequency 3.
		camera.GetComponent<Wiggler>()._Settings[9] = new Wiggler.WiggleSetting {
			_NoiseType = CAMERA_NOISE_TYPE.Random, _VerticalMagnitude = 0.05f, _HorizontalMagnitude = 0.05f, _Duration = 0.2f, _Frenquancy = 3 };
		// No setting exists for key 42, so the camera stays put.
		Wiggler.MakeWiggle(42);
		Host.Step(3);
		Assert.Equal(basePoint, camera.localPosition);
		Wiggler.MakeWiggle(9);
		Host.Step(3);
		// Three frames into setting 9 the camera is off its base.
		Assert.NotEqual(basePoint, camera.localPosition);
		Host.Run(0.5f);
		// After 0.5 s, well past the 0.2 s duration, it is back at its base.
		Assert.Equal(basePoint, camera.localPosition);
	}

	// ---- 21. Effects ----

	[Fact]
	public void EmitterWaitsItsDelayEmitsAlongItsOwnAxesSoundsOnceABurstAndDestroysItsObjectLater()
	{
		Device.Reset();
		EffectEmitter emitter = new GameObject("emitter").AddComponent<EffectEmitter>();
		emitter.transform.localEulerAngles = new Vector3(0, 0, 90);
		emitter._EmitterPlayType = EMITTER_PLAY_TYPE.Once;
		emitter._PlayDelay = 0.2f;
		emitter._EmissionDuration = 0.3f;
		emitter._EmissionInterval = 0.1f;
		emitter._ParticleLifeTime = 2;
		emitter._MovingType = EFFECT_MOVING_TYPE.Play;
		emitter._Velocity = new Vector3(1, 0, 0);
		emitter._EffectAudio = 3;
		emitter._EmitterDestroyType = EMITTER_DESTROY_TYPE.Object;
		emitter._DestructionDelay = 1;
		// At 0.15 s the 0.2 s delay has not passed yet.
		Host.Run(0.15f);
		Assert.Empty(LiveParticles());
		// At 0.65 s, 0.45 s past the delay, the 0.3 s emission at 0.1 s intervals has made three
		// or four particles, all still within their 2 s life.
		Host.Run(0.5f);
		GameObject[] live = LiveParticles();
		Assert.InRange(live.Length, 3, 4);
		// The emitter's right is the world's up.
		Assert.All(live, p => Assert.True(p.transform.position.y > 0 && Mathf.Abs(p.transform.position.x) < 0.0001f));
		// The effect source has played one one-shot for each live particle.
		Assert.Equal(live.Length, GameObject.Find("audio").GetComponents<AudioSource>()[1].oneShots);
		Host.Run(0.5f);
		// By 1.15 s the emitter's own object is gone.
		Assert.Null(GameObject.Find("emitter"));
	}

	[Fact]
	public void PingPongParticleStartsAtItsSizeAndNoneKeepsTheEndColourAndAHorizontalLookStaysLevel()
	{
		Device.Reset();
		EffectEmitter emitter = new GameObject("emitter").AddComponent<EffectEmitter>();
		emitter.transform.position = new Vector3(0, 3, 5);
		emitter._EmitterPlayType = EMITTER_PLAY_TYPE.Once;
		// A zero emission duration gives a single particle.
		emitter._EmissionDuration = 0;
		emitter._ParticleLifeTime = 1;
		emitter._IsUseSelfBase = false;
		emitter._MovingType = EFFECT_MOVING_TYPE.Play;
		emitter._LookAtType = EFFECT_LOOKAT_TYPE.CameraHorizontal;
		emitter._ScalingType = EFFECT_PINGPONG_TYPE.PingPong;
		emitter._BeginScale = new Vector2(2, 2);
		emitter._EndScale = new Vector2(4, 4);
		emitter._AlphaingType = EFFECT_PINGPONG_TYPE.Play;
		emitter._EndColour = Color.red;
		Host.Step(2);
		GameObject particle = Assert.Single(LiveParticles());
		Mesh mesh = particle.GetComponent<MeshFilter>().sharedMesh;
		// PingPong scaling starts at the begin size, a width of 2, with up to 0.1 of growth
		// allowed for the frames run.
		Assert.InRange(mesh.vertices[1].x - mesh.vertices[0].x, 2, 2.1f);
		// With colouring left at its default, the mesh shows the end colour red.
		Assert.Equal(Color.red, mesh.colors[0]);
		// The camera is at the origin, the particle at height 3: it turns about the vertical axis only.
		Assert.Equal(0, particle.transform.forward.y, 0.0001f);
	}

	[Fact]
	public void ParticleTurnsScalesAndColoursOverItsLife()
	{
		Device.Reset();
		EffectEmitter emitter = new GameObject("emitter").AddComponent<EffectEmitter>();
		emitter._EmitterPlayType = EMITTER_PLAY_TYPE.Once;
		emitter._EmissionDuration = 0;
		emitter._ParticleLifeTime = 1;
		emitter._RotatingType = EFFECT_PLAY_TYPE.Play;
		emitter._AngularVelocity = new Vector3(0, 0, 90);
		emitter._ScalingType = EFFECT_PINGPONG_TYPE.Play;
		emitter._EndScale = new Vector2(3, 3);
		emitter._ColouringType = EFFECT_PINGPONG_TYPE.Play;
		emitter._EndColour = Color.red;
		Host.Run(0.5f);
		GameObject particle = Assert.Single(LiveParticles());
		Mesh mesh = particle.GetComponent<MeshFilter>().sharedMesh;
		// 90° a second about z for half a second gives about 45°; the range allows for frame
		// steps.
		Assert.InRange(particle.transform.localEulerAngles.z, 40, 46);
		// The width has grown from its start toward the end scale of 3.
		Assert.InRange(mesh.vertices[1].x - mesh.vertices[0].x, 2.3f, 2.6f);
		Color colour = mesh.colors[0];
		// The colour runs from white toward red: red stays at 1 while green falls.
		Assert.Equal(1f, colour.r, 0.0001f);
		Assert.InRange(colour.g, 0.7f, 0.85f);
		// By 1.1 s the particle with a 1 s life is gone.
		Host.Run(0.6f);
		Assert.Empty(LiveParticles());
	}

	// ---- 22. Toolbox ----

	[Fact]
	public void EnableScriptsSwitchesAnObjectsScriptsAndItsChildrens()
	{
		Device.Reset();
		int updates = 0;
		// The parent is named "tools" so that it can be found by name below.
		EveryFrame parent = Each(() => updates++, "tools");
		EveryFrame child = Each(() => updates++, "child");
		child.transform.parent = parent.transform;
		// Disabling by object also disables the child's script, so two steps run neither.
		Script.EnableScripts(parent.gameObject, false);
		Host.Step(2);
		Assert.Equal(0, updates);
		Script.EnableScripts("tools", true);
		Host.Step();
		// Enabling by name turns both back on: one step gives two updates.
		Assert.Equal(2, updates);
	}

	[Fact]
	public void SlideClampsTheDragThenCoastsToAStop()
	{
		UISlide slide = new UISlide();
		slide.Reset(Vector2.zero);
		// The x drag of 50 is clamped to 30; the y of -10 is within range and kept.
		slide.Slide(new Vector2(50, -10));
		Assert.Equal(new Vector2(30, -10), slide.Force);
		// 300 frames let the force die away: decaying before adding gives 0.45 × 30 × (5/6 +
		// (5/6)² + …) = 0.45 × 30 × 5 = 67.5 in x, and 0.45 × 10 × 5 = 22.5 in y.
		for (int i = 0; i < 300; i++) slide.Update();
		// Each frame keeps 5/6 of the force (friction 10 at 60 fps) and adds 0.45 of it.
		Near(new Vector2(67.5f, -22.5f), slide._Result, 0.01f);
		Assert.True(slide.Force.magnitude < 0.001f);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, true, 40, true)]
	[InlineData(RuntimePlatform.Android, true, 5, false)]
	[InlineData(RuntimePlatform.Android, false, 40, false)]
	[InlineData(RuntimePlatform.WindowsPlayer, true, 40, true)]
	[InlineData(RuntimePlatform.WindowsPlayer, false, 40, false)]
	[InlineData(RuntimePlatform.Android, true, -1, false)]
	[InlineData(RuntimePlatform.WindowsPlayer, true, -1, false)]
	public void PingIsOnlineOnlyWithANetworkAndASlowEnoughRoundTrip(RuntimePlatform platform, bool online, int milliseconds, bool expected)
	{
		// Both the platform and whether the network is up come from the test data.
		Device.Reset(platform, online);
		// Off phones config points the lookup at this machine.
		Loader.LoadConfig();
		// Below 0, the ping never answers.
		Host.PingTime = milliseconds;
		// The ping runs on another task with a 10 s limit, so a ping that never returns fails the
		// wait instead of hanging the run.
		System.Threading.Tasks.Task<bool> ping = System.Threading.Tasks.Task.Run(() => Utility.Ping());
		Assert.True(ping.Wait(10000), "the ping never returned");
		// Online with a 40 ms round trip gives true on both platforms; 5 ms, no network, or no
		// answer at all gives false.
		Assert.Equal(expected, ping.Result);
	}
}
