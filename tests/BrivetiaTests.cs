/*
 * Drives the Brivetia input, text, layout, scene and pooling components through the engine host by
 * feeding it touches, mouse state and frames, then checks positions, events and state. Step sets
 * touches for one frame only, while Mouse leaves the pointer and button as set, so a mouse drag
 * runs across calls. Screen-to-world numbers come from UICamera's orthographic camera at the
 * origin: pixel (640, 360) is world (0, 0), and 72 pixels make one unit. So a pixel delta divided
 * by 72 gives the expected world delta.
 */
using System.Collections.Generic;
using System.Linq;
using Brivetia.Inputs;
using Brivetia.Managers;
using Brivetia.Pooling;
using Brivetia.Text;
using Brivetia.UI;
using UnityEngine;
using Xunit;
using static Fixture;

// Issue 4: the Brivetia library's touch, joystick, text, layout, scene and pooling jobs.
public class BrivetiaTests : EngineTest
{
	/// <summary>
	/// Pool item whose resets counts each ResetPoolableObject call, so a test can see when the pool
	/// resets an object it hands back.
	/// </summary>
	public class Pooled : PoolableObject
	{
		public int resets;
		public override void ResetPoolableObject() { resets++; }
	}

	/// <summary>
	/// Built with Host.MakingAssets on only while it is created, as Fixture builds its
	/// scene-manager prefab, and used as the prefab passed to SpawningPool.Spawn.
	/// </summary>
	static Pooled PooledPrefab()
	{
		Host.MakingAssets = true;
		Pooled prefab = new GameObject("Shot").AddComponent<Pooled>();
		Host.MakingAssets = false;
		return prefab;
	}

	// A 2D UI camera: 10 world units high, 72 pixels a unit at 1280x720, looking down +z from z = -10.
	static Camera UICamera()
	{
		Camera cam = MainCamera(-10);
		cam.orthographic = true;
		return cam;
	}

	/// <summary>
	/// A touch with only finger id, phase and screen position set.
	/// </summary>
	static Touch T(int finger, TouchPhase phase, float x, float y)
	{
		return new Touch { fingerId = finger, phase = phase, position = new Vector2(x, y) };
	}

	// One frame with these touches down, none after it.
	static void Step(params Touch[] touches)
	{
		// Touches are cleared after the single frame, so any frame run later sees none unless
		// another Step sets them.
		Input.touches = touches;
		Host.Frames(1);
		Input.touches = null;
	}

	/// <summary>
	/// The position and button stay as set after the frame, so the button stays down across calls
	/// until a call passes false.
	/// </summary>
	static void Mouse(float x, float y, bool down)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(0, down);
		Host.Frames(1);
	}

	/// <summary>
	/// Tolerance is 0.01 world units; the message shows both vectors.
	/// </summary>
	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void TouchAndMouseSwipes_AreRecognisedAsFlicksPerFinger()
	{
		List<FlickResult> flicks = new List<FlickResult>();
		// One frame passes after the recogniser is added and before any input.
		TouchHelper.instance.AddRecogniser<FlickRecogniser>().OnFlick += flicks.Add;
		Host.Frames(1);

		// The mouse is held from (600, 100) to (600, 300) over the same three frames in which
		// finger 3 goes from (100, 300) to (400, 320), so two swipes run at once.
		Input.mousePosition = new Vector3(600, 100, 0);
		Input.SetMouseButton(0, true);
		Step(T(3, TouchPhase.Began, 100, 300));
		Input.mousePosition = new Vector3(600, 300, 0);
		Step(T(3, TouchPhase.Moved, 250, 310));
		Input.SetMouseButton(0, false);
		Step(T(3, TouchPhase.Ended, 400, 320));

		// Finger 3 moved 300 pixels right and 20 up, so it is Right, and the mouse moved 200
		// straight up. Each history has 3 entries, one per frame, and the mouse swipe is reported
		// under finger id 999.
		Assert.Equal(new[] { (3, FlickDirection.Right, 3), (999, FlickDirection.Up, 3) },
			flicks.Select(f => (f.data.firstTouch.fingerId, f.direction, f.data.history.Count)).ToArray());
		// The mouse flick's distance is its 200-pixel travel.
		Assert.Equal(200f, flicks[1].distance, 2);
	}

	/// <summary>
	/// Failures counts OnFlickFail calls: a 30-pixel swipe fails once, and so does a 300-pixel one
	/// held 60 extra frames, while an exact 45-degree swipe neither flicks nor fails.
	/// </summary>
	[Theory]
	[InlineData(30, 0, 0, 1)]	// too short
	[InlineData(300, 0, 60, 1)]	// too slow
	[InlineData(200, 200, 0, 0)]	// diagonal: no direction, no failure either
	public void Swipe_ShortSlowOrDiagonal_IsNoFlick(float dx, float dy, int framesHeld, int failures)
	{
		FlickRecogniser recogniser = TouchHelper.instance.AddRecogniser<FlickRecogniser>();
		int flicks = 0, failed = 0;
		recogniser.OnFlick += r => flicks++;
		recogniser.OnFlickFail += (id, data) => failed++;
		Host.Frames(1);

		Step(T(1, TouchPhase.Began, 100, 100));
		// Extra frames between Began and Ended, zero in two of the cases.
		Host.Frames(framesHeld);
		Step(T(1, TouchPhase.Ended, 100 + dx, 100 + dy));

		Assert.Equal((0, failures), (flicks, failed));
	}

	/// <summary>
	/// Joystick on UICamera with its ring renderer on the same object and a child Top set as stick
	/// top through the serialized field. It takes touches only in x 0 to 640 of the screen, and its
	/// top may move at most 5 units.
	/// </summary>
	static Joystick MakeJoystick(out Transform top, out Renderer ring)
	{
		UICamera();
		GameObject go = new GameObject("Joystick");
		ring = go.AddComponent<MeshRenderer>();
		top = new GameObject("Top").transform;
		top.parent = go.transform;
		Joystick stick = go.AddComponent<Joystick>();
		Set(stick, "stickTop", top);
		stick.activeArea = new Rect(0, 0, 640, 720);
		stick.radius = 5;
		// One frame runs before any test reads the stick's starting state.
		Host.Frames(1);
		return stick;
	}

	[Fact]
	public void Joystick_FollowsTouch_ReportsDirectionAndMagnitude_FadesInAndOut()
	{
		Transform top; Renderer ring;
		Joystick stick = MakeJoystick(out top, out ring);
		// The ring starts fully transparent.
		Assert.Equal(0f, ring.material.color.a);

		// Pixel (208, 216) is ((208 - 640) / 72, (216 - 360) / 72) = (-6, -2) in world units,
		// where the stick moves to.
		Step(T(2, TouchPhase.Began, 208, 216));
		// A move of 108 by 144 pixels is 1.5 by 2 units, 2.5 long: against radius 5 that gives
		// magnitude 0.5 and direction (0.6, 0.8), and the top sits at that offset.
		Step(T(2, TouchPhase.Moved, 208 + 108, 216 + 144));
		AssertNear(new Vector3(-6f, -2f, 0), stick.transform.position);
		AssertNear(new Vector3(0.6f, 0.8f), stick.lastDirection);
		Assert.Equal(0.5f, stick.lastMagnitude, 3);
		AssertNear(new Vector3(1.5f, 2f), top.localPosition);
		Assert.Equal(1f, ring.material.color.a);

		Step(T(2, TouchPhase.Moved, 208 + 720, 216));	// 10 units away: the stick stays at its radius
		// The 10-unit pull along x holds the top at (5, 0) with magnitude 1.
		AssertNear(new Vector3(5f, 0), top.localPosition);
		Assert.Equal(1f, stick.lastMagnitude);

		// Lifting the finger zeroes the magnitude and recentres the top at once, but the ring
		// fades over frames and is transparent again after 40.
		Step(T(2, TouchPhase.Ended, 208 + 720, 216));
		Assert.Equal((0f, Vector3.zero), (stick.lastMagnitude, top.localPosition));
		Host.Frames(40);
		Assert.Equal(0f, ring.material.color.a, 3);
	}

	[Fact]
	public void TouchHelper_PlacedAgain_RemovesItselfAndKeepsTheLiveOne()
	{
		// A second TouchHelper added while one is live must remove itself within a frame, leaving
		// instance unchanged.
		TouchHelper live = TouchHelper.instance;
		new GameObject("TouchHelper").AddComponent<TouchHelper>();	// as in a scene loaded again
		Host.Frames(1);

		Assert.Same(live, TouchHelper.instance);
		Assert.Equal(new[] { live }, Object.FindObjectsOfType<TouchHelper>());
	}

	[Fact]
	public void TouchCancelled_ReleasesJoystickDragAndButton()
	{
		Transform top; Renderer ring;
		Joystick stick = MakeJoystick(out top, out ring);
		Step(T(2, TouchPhase.Began, 208, 216));
		Step(T(2, TouchPhase.Moved, 208 + 108, 216 + 144));
		// Canceled releases the stick as Ended does.
		Step(T(2, TouchPhase.Canceled, 208 + 108, 216 + 144));
		Assert.Equal((0f, Vector3.zero), (stick.lastMagnitude, top.localPosition));
		Step(T(5, TouchPhase.Began, 280, 288));	// a later touch takes the stick
		// Pixel (280, 288) is ((280 - 640) / 72, (288 - 360) / 72) = (-5, -1) in world units.
		AssertNear(new Vector3(-5f, -1f, 0), stick.transform.position);

		List<string> events;
		Transform card = MakeDraggable(true, out events);
		// The card sits under the screen centre; a 720-pixel (10-unit) drag is held at x = 1.5,
		// half a unit inside the bounds' edge at 2.
		Step(T(4, TouchPhase.Began, 640, 360));
		Step(T(4, TouchPhase.Moved, 640 + 720, 360));	// a finger drag is kept inside the bounds too
		AssertNear(new Vector3(1.5f, 0, 0), card.position);
		Step(T(4, TouchPhase.Canceled, 640 + 720, 360));
		Mouse(640 + 108, 360, true);	// a later mouse drag starts
		// Mouse x 640 + 108 is world 1.5, where the cancelled drag left the card, so the press
		// lands on it; the log shows the cancel ended the finger drag before the new start.
		Assert.Equal(new[] { "start", "end", "start" }, events);

		// Pixel (1000, 576) is (360 / 72, 216 / 72) = (5, 3), the centre of this 1-unit box.
		SimpleButton button = Box("Button", new Vector3(5, 3, 0), Vector3.one, false).AddComponent<SimpleButton>();
		int presses = 0, releases = 0;
		button.OnPress += x => presses++;
		button.OnRelease += x => releases++;
		Step(T(6, TouchPhase.Began, 1000, 576));
		Step(T(6, TouchPhase.Canceled, 1000, 576));
		Step(T(7, TouchPhase.Began, 1000, 576));
		// A cancel counts as a release, and the next finger presses again: 2 presses and 1
		// release.
		Assert.Equal((2, 1), (presses, releases));
	}

	/// <summary>
	/// 900 is past the active area's right edge at 640; 208 maps to (-6, -2), where the
	/// collider-only Button object is placed.
	/// </summary>
	[Theory]
	[InlineData(900, false)]	// outside the active area
	[InlineData(208, true)]	// on a button
	public void Joystick_IgnoresTouchOutsideAreaOrOnAButton(float x, bool button)
	{
		Transform top; Renderer ring;
		Joystick stick = MakeJoystick(out top, out ring);
		if (button) new GameObject("Button").AddComponent<BoxCollider>().transform.position = new Vector3(-6, -2, 0);

		Step(T(2, TouchPhase.Began, x, 216));
		Step(T(2, TouchPhase.Moved, x + 100, 216));

		// Nothing moves: no magnitude, stick still at the origin, top centred.
		Assert.Equal((0f, Vector3.zero, Vector3.zero), (stick.lastMagnitude, stick.transform.position, top.localPosition));
	}

	/// <summary>
	/// The font lists a space and a to z, each 10 wide. Word mode breaks after a space, keeping it
	/// on the first line, and splits an over-long word every 3 letters. Letter mode keeps the
	/// text's own newline and counts each line afresh after it.
	/// </summary>
	[Theory]
	[InlineData(TextWrapper.TextWrapperMode.WrapWord, 8, "one two three", "one two \nthree")]
	[InlineData(TextWrapper.TextWrapperMode.WrapWord, 3, "abcdefgh", "abc\ndef\ngh")]	// a word longer than the line
	[InlineData(TextWrapper.TextWrapperMode.WrapLetter, 4, "ab\ncdefg hi", "ab\ncdef\ng hi")]
	public void TextWrapper_WrapsTextMeshToWidth(TextWrapper.TextWrapperMode mode, float width, string text, string shown)
	{
		Font font = new Font { characterInfo = " abcdefghijklmnopqrstuvwxyz".Select(c => new CharacterInfo { index = c, width = 10 }).ToArray() };
		GameObject go = new GameObject("Label");
		// Kept inactive while mode, width and text are set, then woken, as Fixture.Make does for
		// scene objects.
		go.SetActive(false);
		go.AddComponent<TextMesh>().font = font;
		TextWrapper wrapper = go.AddComponent<TextWrapper>();
		wrapper.wrapMode = mode;
		wrapper.wrapWidth = width;
		wrapper.text = text;
		go.SetActive(true);

		Assert.Equal(shown, go.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void LayoutHelper_PlacesAtAnchorPlusOffset_AssigntoParentKeepsObjectOnIt()
	{
		// The upper right of the 1280x720 view is (640 / 72, 5), about (8.89, 5). The offset (-1,
		// -0.5, 10) gives (7.89, 4.5), and its z moves from the camera's -10 to 0.
		Camera cam = UICamera();
		LayoutHelper hud = new GameObject("Hud").AddComponent<LayoutHelper>();
		hud.anchor = LayoutAnchor.UpperRight;
		hud.offset = new Vector3(-1, -0.5f, 10);
		hud.viewport = cam;
		GameObject marker = new GameObject("Marker");
		AssigntoParent assign = new GameObject("Assign").AddComponent<AssigntoParent>();
		assign.ObjectToAssign = marker;
		assign.Target = hud.gameObject;
		Host.Frames(1);
		AssertNear(new Vector3(640 / 72f - 1, 4.5f, 0), hud.transform.position);

		// The marker is moved off locally, and one frame later it is back at the hud's world
		// position, so AssigntoParent keeps holding it there after the first assignment.
		marker.transform.localPosition = new Vector3(3, 3, 3);
		Host.Frames(1);
		AssertNear(hud.transform.position, marker.transform.position);
	}

	/// <summary>
	/// Card with a default box collider at the origin, dragged within bounds of half-size 2 around
	/// (0, 0, 10); start and end events are logged in order.
	/// </summary>
	static Transform MakeDraggable(bool canBeBlocked, out List<string> events)
	{
		UICamera();
		GameObject go = new GameObject("Card");
		go.AddComponent<BoxCollider>();
		DraggableUIObject drag = go.AddComponent<DraggableUIObject>();
		drag.bounds = new Bounds(new Vector3(0, 0, 10), new Vector3(4, 4, 4));
		drag.canBeBlocked = canBeBlocked;
		List<string> log = events = new List<string>();
		drag.OnDragStart += d => log.Add("start");
		drag.OnDragEnd += d => log.Add("end");
		Host.Frames(1);
		return go.transform;
	}

	[Fact]
	public void Draggable_FollowsMouse_KeptInsideItsBounds()
	{
		List<string> events;
		Transform card = MakeDraggable(true, out events);

		// The centre press grabs the card; a move of (72, 36) pixels is (1, 0.5) units.
		Mouse(640, 360, true);
		Mouse(640 + 72, 360 + 36, true);
		AssertNear(new Vector3(1, 0.5f, 0), card.position);
		// A pull of 10 units right is held at x = 1.5, and y follows the pointer back to 0.
		Mouse(640 + 720, 360, true);
		AssertNear(new Vector3(1.5f, 0, 0), card.position);
		// Releasing at the centre leaves the card at the origin, and the mouse move after release
		// does not carry it.
		Mouse(640, 360, false);
		Mouse(640 + 72, 360, false);

		AssertNear(new Vector3(0, 0, 0), card.position);
		Assert.Equal(new[] { "start", "end" }, events);
	}

	[Theory]
	[InlineData(true, 0)]
	[InlineData(false, 1)]
	public void Draggable_CoveredByAnotherCollider_DragsOnlyIfNotBlockable(bool canBeBlocked, float movedTo)
	{
		List<string> events;
		Transform card = MakeDraggable(canBeBlocked, out events);
		// The cover sits at z = -2, between the camera at -10 and the card, on the ray through the
		// screen centre. A blockable card stays at 0, and an unblockable one follows the 72-pixel
		// move to x = 1.
		new GameObject("Cover").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, -2);

		Step(T(4, TouchPhase.Began, 640, 360));
		Step(T(4, TouchPhase.Moved, 640 + 72, 360));

		AssertNear(new Vector3(movedTo, 0, 0), card.position);
	}

	[Fact]
	public void LoadScene_RaisesEvents_PlaysCutout_LoadsScene()
	{
		RegisterSceneManager();
		Host.RegisterScene("Level", () => new GameObject("LevelRoot"));
		List<string> log = new List<string>();
		SceneManager.OnBeforeScreenChangeByName += (from, to) => log.Add("before " + to);
		SceneManager.OnAfterScreenChangeByName += (from, to) => log.Add("after " + to);

		// Passing true starts the cutout transition; 24 frames in, its cutout value lies strictly
		// inside 0 to 2 and no level is loaded yet.
		Assert.True(SceneManager.LoadScene("Level", true));
		Renderer bg = SceneManager.sceneTransition.GetComponentInChildren<Renderer>();
		Host.Frames(24);
		float cutout = bg.material.GetFloat(CutoutScreenTransition.SHADER_CUTOUT);
		Assert.InRange(cutout, 0.01f, 1.99f);
		Assert.Equal("", Application.loadedLevelName);
		Assert.False(SceneManager.LoadScene("Other"));	// refused while changing

		// Within 30 more frames the level and its root are loaded while the background still
		// shows. After 60 more it is hidden, each event has fired once, and changingScene is
		// clear.
		Host.Frames(30);
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("LevelRoot"));
		Assert.True(bg.gameObject.activeSelf);
		Host.Frames(60);

		Assert.False(bg.gameObject.activeSelf);
		Assert.Equal(new[] { "before Level", "after Level" }, log);
		Assert.False(SceneManager.instance.changingScene);
	}

	[Fact]
	public void Pool_SpawnReturnReuse_AndReturnOnSceneChange()
	{
		RegisterSceneManager();
		Pooled prefab = PooledPrefab();

		Pooled a = (Pooled)SpawningPool.Spawn(prefab);
		// Returning deactivates the object; the next Spawn of the same prefab hands back that same
		// object, active, after one reset.
		a.ReturnToPool();
		Assert.False(a.gameObject.activeSelf);
		Assert.Same(a, SpawningPool.Spawn(prefab));
		Assert.Equal((true, 1), (a.gameObject.activeSelf, a.resets));

		// Two frames after a scene change, the spawned object is back in the pool, inactive but
		// not destroyed, and Spawn reuses it.
		SceneManager.LoadScene("Level");
		Host.Frames(2);
		Assert.True(a && a.isInPool && !a.gameObject.activeSelf);
		Assert.Same(a, SpawningPool.Spawn(prefab));
	}

	[Fact]
	public void Pool_SkipsDestroyedObjects_DestroysUnpooledOnes()
	{
		Pooled prefab = PooledPrefab();
		Pooled a = (Pooled)SpawningPool.Spawn(prefab);
		// a is destroyed while pooled. loose is an Instantiate clone that never came from the
		// pool, and ReturnToPool destroys it rather than pooling it; the frame lets both
		// destructions take effect.
		a.ReturnToPool();
		Object.Destroy(a.gameObject);
		Pooled loose = Object.Instantiate(prefab);
		loose.ReturnToPool();
		Host.Frames(1);

		// Spawn passes over the destroyed entry and gives a new active object.
		Pooled b = (Pooled)SpawningPool.Spawn(prefab);
		Assert.True(b && b != a && b.gameObject.activeSelf);
		Assert.False(loose);
	}
}
