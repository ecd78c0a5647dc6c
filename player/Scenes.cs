// The game's scenes, built as the editor would have laid them out: the objects and components
// that the scripts use, their names and tags, and the fields an editor sets. Art and sound are
// blank placeholders. Objects are created in the order their scripts' Start needs.
using System;
using UnityEngine;

/// <summary>
/// Builds each scene through the delegates registered below. Every builder calls Begin first, which
/// resets the button wiring and makes a new prefab holder, so the builders share only the static
/// prefabs field. Objects are wired to one another through public fields, as an editor would set
/// them. A button is only an entry in Player.Wires, so Player.Click and Player.Show depend on the
/// names given here.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The inactive holder that Begin makes for the current scene; Prefab parents under it, so a
	/// builder may create prefabs only after its call to Begin.
	/// </summary>
	static GameObject prefabs;

	/// <summary>
	/// Maps each scene name that Application.LoadLevel may receive to its builder. Player.Boot
	/// calls this before its first LoadLevel. Several names can share one builder with different
	/// arguments, as the three tutorial pages do.
	/// </summary>
	public static void Register()
	{
		Engine.Scenes["Intro"] = Intro;
		// The scene named "Start" is the main menu.
		Engine.Scenes["Start"] = MainMenu;
		// The second argument is the method the page's Next button is wired to. Page 1 chains to
		// page 2, page 2 to page 3, and page 3 goes to GoToMainMenu.
		Engine.Scenes["Tutorial_1"] = () => Tutorial(1, "GoToTutorial2", "Tilt the device to move the skateboard and catch the creatures.");
		Engine.Scenes["Tutorial_2"] = () => Tutorial(2, "GoToTutorial3", "Stack them up to the line near the top to clear the floor.");
		Engine.Scenes["Tutorial_3"] = () => Tutorial(3, "GoToMainMenu", "Swipe to throw cat treats at the cats before they drop skulls.");
		Engine.Scenes["CampaignSelect"] = CampaignSelect;
		Engine.Scenes["Credits"] = Credits;
		Engine.Scenes["Game"] = Game;
		Engine.Scenes["LevelTransition"] = LevelTransition;
		Engine.Scenes["StoreMain"] = StoreMain;
		Engine.Scenes["StoreBoards"] = StoreBoards;
		Engine.Scenes["Gallery"] = Gallery;
	}

	#region Helpers
	/// <summary>
	/// The parent is set before the position, so x, y and z are world coordinates rather than
	/// offsets from the parent. That is why children below are often given the same x and y as
	/// their parent.
	/// </summary>
	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// Prefabs stay out of the scene, under an inactive holder.
	static GameObject Prefab(string name) { return Obj(name, 0, 0, 0, prefabs); }

	/// <summary>
	/// Adds a UILabel to a new object and returns the component; callers use .gameObject when they
	/// need the object itself.
	/// </summary>
	static UILabel Label(string name, string text, float x, float y, GameObject parent = null)
	{
		UILabel label = Obj(name, x, y, 0, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Adds a UISprite to a new object. An empty spriteName, as several store and gallery images
	/// get, leaves the image to be set by a script later.
	/// </summary>
	static UISprite Sprite(string name, string spriteName, float x, float y, GameObject parent = null)
	{
		UISprite sprite = Obj(name, x, y, 0, parent).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Makes a plain object with no collider or component. It becomes a button only through its
	/// entry in Player.Wires. Player.Click reads that entry when no method is typed, and Show
	/// prints it as "-&gt; method".
	/// </summary>
	static GameObject Button(string name, string method, float x, float y, GameObject parent = null)
	{
		GameObject go = Obj(name, x, y, 0, parent);
		// Wiring the same object twice keeps only the last method. Begin clears the table, so each
		// entry lasts for one scene.
		Player.Wires[go] = method;
		return go;
	}

	/// <summary>
	/// A clip with a name and a length in seconds, defaulting to 1, and nothing else set.
	/// </summary>
	static AudioClip Sound(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }

	/// <summary>
	/// Numbers the clips from 1: Sounds("catch", 3) gives catch_1, catch_2 and catch_3, each with
	/// the same length.
	/// </summary>
	static AudioClip[] Sounds(string name, int count, float length = 1f)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Sound(name + "_" + (i + 1), length);
		return clips;
	}

	/// <summary>
	/// Adds one clip under clipName with the given length and events. Only when auto is true is
	/// playAutomatically set.
	/// </summary>
	static Animation Anim(GameObject go, string clipName, float length, bool auto, params AnimationEvent[] events)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = auto;
		anim.AddClip(new AnimationClip { length = length, events = events }, clipName);
		return anim;
	}

	/// <summary>
	/// Depth defaults to 10. The trigger flag decides whether the collider blocks bodies or only
	/// reports overlaps.
	/// </summary>
	static BoxCollider Box(GameObject go, float width, float height, float depth = 10f, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, depth);
		box.isTrigger = trigger;
		return box;
	}

	// A tk2d clip; each event is "frame:eventInfo".
	static tk2dSpriteAnimationClip Clip(string name, int frames, bool loop, params string[] events)
	{
		// Every frame slot is filled with a fresh frame before the events are assigned, so the
		// event loop never meets a null frame.
		var clip = new tk2dSpriteAnimationClip { name = name, loop = loop, frames = new tk2dSpriteAnimationFrame[frames] };
		for (int i = 0; i < frames; i++) clip.frames[i] = new tk2dSpriteAnimationFrame();
		// For "7:running_completed" the event goes on frame 7, the last of the eight-frame running
		// clip. An index at or past the frame count throws IndexOutOfRangeException, and one that
		// is not a number throws FormatException, both while the scene is built.
		foreach (string e in events) clip.frames[int.Parse(e.Split(':')[0])].eventInfo = e.Split(':')[1];
		return clip;
	}

	/// <summary>
	/// The given clips become the animator's library. A Renderer is added to the same object, next
	/// to the animator.
	/// </summary>
	static tk2dSpriteAnimator Animator(GameObject go, string defaultClip, params tk2dSpriteAnimationClip[] clips)
	{
		tk2dSpriteAnimator anim = go.AddComponent<tk2dSpriteAnimator>();
		anim.Library = new tk2dSpriteAnimation { clips = clips };
		anim.defaultClip = defaultClip;
		go.AddComponent<Renderer>();
		return anim;
	}

	static Transform[] Wheels(GameObject board)
	{
		var wheels = new Transform[4];
		// The four wheels sit at x = -45, -15, 15 and 45, with y = -15. Because the prefabs stay
		// at the origin, these are also their offsets from the board or skater.
		for (int i = 0; i < 4; i++) wheels[i] = Obj("Wheel_" + (i + 1), -45 + 30 * i, -15, 0, board).transform;
		return wheels;
	}

	// Every scene starts with the camera, then the persistent managers (later copies destroy
	// themselves).
	static Camera Begin()
	{
		// Clears the previous scene's buttons so the table holds only this scene's wiring.
		Player.Wires.Clear();
		prefabs = new GameObject("Prefabs");
		// Deactivating the holder keeps every prefab parented under it inactive, so Player.Find
		// and Player.Show do not see them.
		prefabs.SetActive(false);
		GameObject cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		// Half the screen height as the orthographic size, together with a camera at the screen's
		// center, maps world units to screen pixels. On a 1024 by 768 screen the camera sits at
		// (512, 384), the center most layouts below use.
		camera.orthographicSize = Screen.height / 2f;
		cam.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Obj("GameStatusManager").AddComponent<GameStatusManager>();
		Obj("GameDataManager").AddComponent<GameDataManager>();
		Obj("MenuMusic").AddComponent<MenuMusic>().menuMusic = Sound("menu_music", 60);
		return camera;
	}
	#endregion

	#region Menus
	static void Intro()
	{
		Begin();
		// The logo and the title share one position. Only the logo's clip has playAutomatically
		// set, and its event at 1.5 s calls AnimCompleted.
		GameObject logo = Sprite("StudioLogo", "studio_logo", 512, 384).gameObject;
		Anim(logo, "LogoShow", 1.5f, true, new AnimationEvent { time = 1.5f, functionName = "AnimCompleted" });
		GameObject title = Sprite("GameTitle", "game_title", 512, 384).gameObject;
		// The title's event at the end of its 1.5 s clip calls LoadStartScene with float parameter
		// 0.5.
		Anim(title, "TitleShow", 1.5f, false, new AnimationEvent { time = 1.5f, functionName = "LoadStartScene", floatParameter = 0.5f });
		// The logo's AnimEventCaller is given the title object as nextAnimToCall; the title has
		// its own caller with no next object.
		logo.AddComponent<AnimEventCaller>().nextAnimToCall = title;
		title.AddComponent<AnimEventCaller>();
	}

	static void MainMenu()
	{
		Begin();
		Obj("MenuVolume").AddComponent<MenuVolumeAdder>();
		GameObject root = Obj("UIRoot");
		root.AddComponent<Scaler>();
		Sprite("MenuBackground", "menu_background", 0, 0, root);
		GameObject menu = Obj("MainMenu");
		UIManager manager = menu.AddComponent<UIManager>();
		GameObject bubble = Obj("ChatBubble", 300, 650);
		// The label starts at alpha 0, so Show lists it with "(alpha 0)".
		Label("lblChat", "Help! The creatures got loose. Catch them!", 300, 650, bubble).alpha = 0;
		// The chat bubble's tweener starts disabled. When it finishes, it reports
		// ChatAnimationComplete to the MainMenu object, which holds the UIManager.
		manager.chatBubble = bubble.AddComponent<UITweener>();
		manager.chatBubble.duration = 1.5f;
		manager.chatBubble.eventReceiver = menu;
		manager.chatBubble.callWhenFinished = "ChatAnimationComplete";
		manager.chatBubble.enabled = false;
		string[] names = { "btnPlay", "btnLevelSelect", "btnStore", "btnHelp", "btnMore", "btnGallery" };
		string[] methods = { "GameStart_Click", "SelectLevel_Click", "Store_Click", "Help_Click", "More_Click", "Gallery_Click" };
		var springs = new SpringPosition[6];
		// Six buttons start off screen at x = -200. Their y runs 560, 470, 380, 290, 200 and 110,
		// stepping down by 90.
		for (int i = 0; i < 6; i++)
		{
			springs[i] = Button(names[i], methods[i], -200, 560 - 90 * i).AddComponent<SpringPosition>();
			// Each spring targets x = 760 at the button's own y and starts disabled.
			springs[i].target = new Vector3(760, 560 - 90 * i, 0);
			springs[i].enabled = false;
		}
		// The springs are handed to the manager in the same order as the names and methods arrays.
		manager.button1 = springs[0]; manager.button2 = springs[1]; manager.button3 = springs[2];
		manager.button4 = springs[3]; manager.button5 = springs[4]; manager.button6 = springs[5];
	}

	static void Tutorial(int page, string next, string text)
	{
		Begin();
		// The page's sprite name comes from its number, so page 2 shows tutorial_2.
		Obj("Tutorial").AddComponent<TutorialUI>();
		Sprite("TutorialPage", "tutorial_" + page, 512, 384);
		Label("lblTutorial", text, 512, 200);
		Button("btnNext", next, 900, 80);
	}

	static void CampaignSelect()
	{
		Begin();
		CampaignSelectUI select = Obj("CampaignSelect").AddComponent<CampaignSelectUI>();
		// The campaign button is a child of this holder, which is handed to the select script as
		// its buttons.
		select.buttons = Obj("Campaigns");
		Button("btnHauntedHouse", "HauntedHouseClicked", 512, 384, select.buttons);
		select.catAnimation = Sprite("CatAnimation", "cat_walk", 512, 384).gameObject;
		// The cat object starts inactive, so Find and Show skip it until something activates it.
		select.catAnimation.SetActive(false);
	}

	static void Credits()
	{
		Begin();
		Obj("Credits").AddComponent<UICredits>();
		Sprite("CreditsPage", "credits", 512, 384);
		Button("btnBack", "btnBack_Click", 100, 80);
	}
	#endregion

	#region Game
	/// <summary>
	/// Only tagged bounds become triggers. The floor (tag_Exit) and the win margin (tag_WinMargin)
	/// report overlaps, while the roof and the four walls are solid.
	/// </summary>
	static GameObject Bound(string name, float width, float height, float z, float depth, string tag = "Untagged")
	{
		GameObject go = Obj(name, 0, 0, z);
		go.tag = tag;
		Box(go, width, height, depth, tag != "Untagged");
		return go;
	}

	static GameObject Creature(string name, Type node, tk2dSpriteAnimationClip[] clips)
	{
		// Every creature, the mystery box included, gets the tag_Zonster tag, a Rigidbody, a 50 by
		// 50 box and a Renderer.
		GameObject z = Prefab(name);
		z.tag = "tag_Zonster";
		z.AddComponent<Rigidbody>();
		Box(z, 50, 50);
		z.AddComponent<Renderer>();
		// The animated image sits on a child named Sprite. Its default clip is empty, and its
		// library holds the clips passed in.
		Animator(Obj("Sprite", 0, 0, 0, z), "", clips);
		// The node script is added last, after the body, collider and child sprite already exist
		// on the object.
		z.AddComponent(node);
		return z;
	}

	static WallpaperStrip Strip(string name, float height, WallDeco deco)
	{
		GameObject s = Prefab(name);
		s.AddComponent<tk2dSprite>();
		// Each strip is 512 wide with a depth of 1. A null deco gives the strip no possibleDeco.
		Box(s, 512, height, 1);
		WallpaperStrip strip = s.AddComponent<WallpaperStrip>();
		strip.possibleDeco = deco;
		return strip;
	}

	static void Game()
	{
		// The zoom script goes on the camera that Begin returns. The same camera object is later
		// passed to each throw point as camZoom.
		Camera camera = Begin();
		camera.gameObject.AddComponent<CameraZoom>();
		Bound("Bound_Floor", 1, 20, 300, 1000, "tag_Exit");
		Bound("Bound_Roof", 1, 20, 300, 1000);
		Bound("Bound_Wall_Left", 20, 1, 300, 1000);
		Bound("Bound_Wall_Right", 20, 1, 300, 1000);
		// The back and front walls lie at z = 700 and z = -100 with depth 10, around the z = 300
		// of the other bounds and the doors.
		Bound("Bound_Wall_Back", 1, 1, 700, 10);
		Bound("Bound_Wall_Front", 1, 1, -100, 10);
		Bound("Bound_Win_Margin", 1, 10, 300, 1000, "tag_WinMargin");

		// Prefabs
		GameObject smoke = Prefab("ExplosionSmoke");
		// The smoke prefab has a 1 s lifetime and is shared by the mystery box, the bomb and the
		// spider.
		smoke.AddComponent<Temporary>().lifeTime = 1f;
		smoke.AddComponent<ZonsterFlicker>();
		GameObject puff = Obj("SmokeSprite", 0, 0, 0, smoke);
		puff.AddComponent<tk2dAnimatedSprite>();
		puff.AddComponent<Renderer>();

		// One array with the same two clip objects goes into every creature's library.
		tk2dSpriteAnimationClip[] creatureClips = { Clip("jump", 4, true), Clip("idle", 1, true) };
		var creatures = new GameObject[5];
		// Creatures 0 to 3 are plain creatures. Index 4 is the floating one, with mass 10 and its
		// own 3 s flying sound.
		for (int i = 0; i < 4; i++) creatures[i] = Creature("Zonster_" + (i + 1), typeof(ZonsterPhysicsNode), creatureClips);
		creatures[4] = Creature("Zonster_Float", typeof(ZonsterPhysicsNodeFloat), creatureClips);
		creatures[4].rigidbody.mass = 10;
		creatures[4].GetComponent<ZonsterPhysicsNodeFloat>().flySound = Sound("fly_long", 3);
		// TestColor goes on the five creatures only, not on the mystery box.
		foreach (GameObject c in creatures) c.AddComponent<TestColor>();
		// Not called by any script: it stays switched off.
		creatures[0].AddComponent<RickashayWhenHitHard>().enabled = false;

		GameObject box = Creature("MysteryBox", typeof(ZonsterPhysicsNodeMysteryBox),
			new[] { Clip("box", 2, true), Clip("to_cattreat", 4, false), Clip("to_eightball", 4, false) });
		ZonsterPhysicsNodeMysteryBox mystery = box.GetComponent<ZonsterPhysicsNodeMysteryBox>();
		// MisteryBox is the enum member as spelled.
		mystery.initialNodeType = ZonsterNodeType.MisteryBox;
		mystery.explosionSmoke = smoke;
		mystery.boxPopSound = Sound("box_pop");
		mystery.catTreatWinSound = Sound("cat_treat_win");
		mystery.eightBallExplosionSound = Sound("eight_ball_explosion");

		GameObject bomb = Prefab("Bomb");
		// The bomb is a 40 by 40 trigger and has no Rigidbody.
		Box(bomb, 40, 40, 10, true);
		bomb.AddComponent<tk2dSprite>();
		bomb.AddComponent<BombMovement>().explosionSmoke = smoke;

		// Both cats share these clips. Most events sit on a clip's last frame, such as frame 5 of
		// a six-frame clip, while bend has two: frame 3 (bend_droup) and frame 5 (bend_up).
		tk2dSpriteAnimationClip[] catClips = {
			Clip("running", 8, true, "7:running_completed"), Clip("stretch", 6, false, "5:stretch_comp"),
			Clip("ready", 6, true, "5:ready_comp"), Clip("bend", 6, false, "3:bend_droup", "5:bend_up"),
			Clip("go_to_sleep", 6, false, "5:sleep_comp"), Clip("wakeup", 6, false, "5:wakeup_comp") };
		var cats = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			cats[i] = Prefab("TopCat_" + (i + 1));
			cats[i].tag = "tag_TopCat";
			Box(cats[i], 100, 80, 10, true);
			// Each cat is a kinematic trigger body that starts on the running clip.
			cats[i].AddComponent<Rigidbody>().isKinematic = true;
			Animator(cats[i], "running", catClips);
			CatAtTop cat = cats[i].AddComponent<CatAtTop>();
			cat.skullDropSound = Sound("skull_drop");
			cat.skullLoadSound = Sound("skull_load");
			cat.catPurringSound = Sound("cat_purring", 2);
		}

		GameObject treat = Prefab("CatTreat");
		treat.tag = "tag_CatTreat";
		// A mass of 500 makes the treat far heavier than the default body mass of 1 the plain
		// creatures keep.
		treat.AddComponent<Rigidbody>().mass = 500;
		Box(treat, 30, 30);
		treat.AddComponent<CatTreat>();

		GameObject spider = Prefab("Spider");
		Box(spider, 60, 60, 10, true);
		spider.AddComponent<LineRenderer>();
		Spider spiderScript = spider.AddComponent<Spider>();
		spiderScript.explosionSmoke = smoke;
		spiderScript.appearSound = Sound("spider_appear");
		spiderScript.attackSound = Sound("spider_attack");

		GameObject emily = Prefab("Skater");
		Box(emily, 120, 150);
		Animator(emily, "skate", Clip("skate", 4, true));
		Transform[] emilyWheels = Wheels(emily);
		Skating skating = emily.AddComponent<Skating>();
		skating.skateWheel1 = emilyWheels[0]; skating.skateWheel2 = emilyWheels[1];
		skating.skateWheel3 = emilyWheels[2]; skating.skateWheel4 = emilyWheels[3];

		// The gallery's 15 stickers, then the second and third boards' own.
		tk2dSpriteAnimationClip stickers = Clip("stickers", 17, false);
		var boards = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			boards[i] = Prefab("Skateboard_" + (i + 1));
			boards[i].tag = "tag_Paddle";
			Box(boards[i], 200, 30);
			Transform[] wheels = Wheels(boards[i]);
			// The sticker child sits at z = -1, in front of the board.
			tk2dSpriteAnimator sticker = Animator(Obj("Sticker", 0, 0, -1, boards[i]), "", stickers);
			BoatMovement board = boards[i].AddComponent<BoatMovement>();
			board.skateWheel1 = wheels[0]; board.skateWheel2 = wheels[1]; board.skateWheel3 = wheels[2]; board.skateWheel4 = wheels[3];
			board.sticker = sticker;
			// Board 1 gets -1, board 2 gets 15 and board 3 gets 16, the two frames after the
			// gallery's 15.
			board.initialStickerId = i == 0 ? -1 : 14 + i;
		}

		GameObject decoObj = Prefab("Deco_Painting");
		decoObj.AddComponent<tk2dSprite>();
		Box(decoObj, 64, 64, 1);
		WallDeco deco = decoObj.AddComponent<WallDeco>();
		// The decoration's position is given as 0.3 fractions rather than pixels.
		deco.xPositionPct = 0.3f;
		deco.yPositionPct = 0.3f;

		// Scene objects
		BackgroundController background = Obj("Background").AddComponent<BackgroundController>();
		// The middle wallpaper strip has no decoration. The border bar is a 16-high strip with no
		// decoration either.
		background.backStripHolder = new WallObject[] { Strip("Wallpaper_1", 256, deco), Strip("Wallpaper_2", 256, null), Strip("Wallpaper_3", 256, deco) };
		background.borderBar = Strip("BorderBar", 16, null);

		GameObject controllerObj = Obj("GameController");
		controllerObj.tag = "tag_GameController";
		// GameController and ThrowZonsterController share one object, tag_GameController. That
		// object is also each throw point's throwController.
		GameController controller = controllerObj.AddComponent<GameController>();
		ThrowZonsterController throwController = controllerObj.AddComponent<ThrowZonsterController>();

		GameObject audioObj = Obj("GameAudio");
		audioObj.tag = "tag_GameAudio";
		GameSoundManager sound = audioObj.AddComponent<GameSoundManager>();
		// Each difficulty gets three 120 s tracks, named from 1 upward.
		sound.easyLevelSounds = Sounds("easy_music", 3, 120);
		sound.midLevelSounds = Sounds("mid_music", 3, 120);
		sound.hardLevelSounds = Sounds("hard_music", 3, 120);
		sound.catchSounds = Sounds("catch", 3);
		sound.zonsterMissSounds = Sounds("miss", 2);
		sound.zonsterFlySounds = Sounds("fly", 3);
		sound.levelLostSound = Sound("level_lost", 2);
		sound.gameWonSound = Sound("game_won", 2);

		GameObject hudObj = Obj("HUD");
		HUD hud = hudObj.AddComponent<HUD>();
		hud.soundManager = sound;
		hud.lblZonsterMisses = Label("lblZonsterMisses", "", 80, 730);
		Anim(hud.lblZonsterMisses.gameObject, "MissPulse", 0.5f, false);
		hud.lblCatTreatCount = Label("lblCatTreatCount", "", 220, 730);
		hud.lblZonsterCount = Label("lblZonsterCount", "", 512, 730);
		hud.lblLevelTime = Label("lblLevelTime", "", 860, 730);
		Anim(hud.lblLevelTime.gameObject, "TimeUp", 1f, false);
		// The break label shares the time label's spot at (860, 730), and the stop and start music
		// buttons share (980, 660).
		hud.lblTakeABreak = Label("lblTakeABreak", "Taking a break!", 860, 730).gameObject;
		hud.lblLevelNumber = Label("lblLevelNumber", "", 512, 450);
		Anim(hud.lblLevelNumber.gameObject, "LevelTitle", 2f, false);
		// The pause button is both wired to ToggleGamePause and given an image button, which Show
		// lists with its normal sprite and disabled state.
		GameObject pause = Button("btnPause", "ToggleGamePause", 980, 730);
		hud.btnPause = pause.AddComponent<UIImageButton>();
		hud.hudElements = new[] { pause };
		hud.btnStopBackMusic = Button("btnStopBackMusic", "btnStopBackMusic_Click", 980, 660);
		hud.btnStartBackMusic = Button("btnStartBackMusic", "btnStartBackMusic_Click", 980, 660);
		hud.gameLoosePanel = Sprite("PanelLose", "panel_lose", 512, 384).gameObject;
		hud.gameWinPanel = Sprite("PanelWin", "panel_win", 512, 384).gameObject;
		hud.gamePausePanel = Sprite("PanelPause", "panel_pause", 512, 384).gameObject;
		// The resume, replay and home buttons are children of the pause panel, listed in the panel
		// from top to bottom.
		Button("btnResume", "RestartGame", 512, 450, hud.gamePausePanel);
		Button("btnReplay", "ReplayLevel", 512, 384, hud.gamePausePanel);
		Button("btnHome", "GoHome", 512, 318, hud.gamePausePanel);
		// The star panel starts at y = 968, and its spring targets y = 600. When the spring
		// finishes, it reports StarsShown to the HUD object.
		hud.panelStarInformation = Obj("PanelStarInformation", 512, 968);
		SpringPosition starSpring = hud.panelStarInformation.AddComponent<SpringPosition>();
		starSpring.target = new Vector3(512, 600, 0);
		starSpring.eventReceiver = hudObj;
		starSpring.callWhenFinished = "StarsShown";
		// These labels are 32 apart in y around the panel's starting height. Only the second and
		// third are handed to the HUD; the first keeps fixed text.
		Label("lblAchievement1", "Clear the floor", 512, 1000, hud.panelStarInformation);
		hud.lblAchievement2 = Label("lblAchievement2", "", 512, 968, hud.panelStarInformation);
		hud.lblAchievement3 = Label("lblAchievement3", "", 512, 936, hud.panelStarInformation);

		GameObject touchObj = Obj("TouchManager");
		FingerTouchManager touch = touchObj.AddComponent<FingerTouchManager>();
		touch.catTreat = treat;
		touch.throwSound = Sound("treat_throw");
		// The HUD gets the touch manager's object, not the component.
		hud.touchManager = touchObj;

		GameObject catManager = Obj("TopCatManager");
		catManager.AddComponent<CatAtTopManager>().topCats = cats;
		// The spider manager is given the spider prefab.
		Obj("SpiderManager").AddComponent<SpiderManager>().spider = spider;

		var throwPoints = new ThrowZonster[2];
		for (int i = 0; i < 2; i++)
		{
			// Index 0 is the left door and throws in the +1 direction; index 1 is the right door
			// and throws in -1. Both doors sit at z = 300, and each door is also its own
			// pivotPoint.
			GameObject door = Obj(i == 0 ? "Door_Left" : "Door_Right", 0, 0, 300);
			door.AddComponent<tk2dSprite>();
			door.AddComponent<MakePixelPerfect>();
			door.AddComponent<EmilyDoorPosition>().doorSide = i == 0 ? EmilyDoorSide.left : EmilyDoorSide.right;
			throwPoints[i] = door.AddComponent<ThrowZonster>();
			throwPoints[i].throwDirection = i == 0 ? 1f : -1f;
			throwPoints[i].throwController = controllerObj;
			throwPoints[i].camZoom = camera.gameObject;
			throwPoints[i].pivotPoint = door;
			throwPoints[i].throwSounds = Sounds("throw", 3);
		}
		GameObject boardBase = Obj("BoardBase", 0, 0, 310);
		boardBase.AddComponent<tk2dSprite>();
		boardBase.AddComponent<BoatScaledPosition>();

		// The controller's references are set last, once every object they point to exists.
		controller.backController = background;
		controller.topCatManager = catManager;
		controller.throwObjects = creatures;
		controller.mysteryBox = box;
		controller.bomb = bomb;
		controller.gameHud = hud;
		controller.playerPaddles = boards;
		// Three speed factors, one for each of the three boards in playerPaddles.
		controller.paddleSpeedFactors = new[] { 1f, 1.25f, 1.5f };
		controller.soundManager = sound;
		throwController.throwPoints = throwPoints;
		throwController.emilySkate = emily;
	}
	#endregion

	#region Level complete, store and gallery
	static void LevelTransition()
	{
		Begin();
		LevelTransitionUIManager ui = Obj("LevelTransitionUI").AddComponent<LevelTransitionUIManager>();
		GameObject panel = Sprite("PanelLevelComplete", "panel_level_complete", 512, 384).gameObject;
		var stars = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			// The three empty stars sit at x = 412, 512 and 612. The star_1 to star_3 clips pair
			// with them in that order.
			stars[i] = Sprite("Star" + (i + 1), "achiev_starEmpty", 412 + 100 * i, 520, panel);
			Anim(stars[i].gameObject, "StarAnimation", 0.5f, false);
		}
		ui.achievement1 = stars[0]; ui.achievement2 = stars[1]; ui.achievement3 = stars[2];
		ui.achievement_1_Clip = Sound("star_1"); ui.achievement_2_Clip = Sound("star_2"); ui.achievement_3_Clip = Sound("star_3");
		ui.lblCatTreatsWon = Label("lblCatTreatsWon", "", 512, 440, panel);
		ui.bonusStars = Sprite("BonusStars", "bonus_stars", 512, 600, panel).gameObject;
		ui.jackpotPanel = Obj("PanelJackpot", 512, 250, 0, panel);
		// The jackpot button is a child of the jackpot panel, which in turn sits inside the
		// level-complete panel.
		Button("btnJackpot", "LevelUp_PlayJackpot_Click", 512, 250, ui.jackpotPanel);
		Button("btnReplay", "LevelUp_Replay_Click", 362, 150, panel);
		Button("btnNextLevel", "LevelUp_NextLevel_Click", 662, 150, panel);
		Button("btnStore", "LevelUp_GoToStore", 512, 150, panel);
		Button("btnShare", "PostToFacebook", 900, 150, panel);
		// The home button is wired and is also given an image button, which the UI manager holds.
		ui.BtnHome = Button("btnHome", "btnHome_Click", 100, 80).AddComponent<UIImageButton>();
		ui.levelChangePanel = panel;

		ui.internetMessage = Sprite("PanelInternetMessage", "panel_message", 512, 384).gameObject;
		Label("lblInternetMessage", "No internet connection. Please try again later.", 512, 400, ui.internetMessage);
		Button("btnInternetExit", "Internet_Exit_Click", 512, 300, ui.internetMessage);

		ui.FBConfirmDialog = Sprite("PanelFBConfirm", "panel_facebook", 512, 384).gameObject;
		ui.FBPublishConfirmPlane = Obj("FBScreenshot", 512, 450, 0, ui.FBConfirmDialog);
		ui.FBPublishConfirmPlane.AddComponent<Renderer>();
		ui.FBMessage = Label("lblFBMessage", "Do you want to share your stack progress\n with your Facebook friends ?", 512, 250, ui.FBConfirmDialog);
		ui.FBPublishBtn = Button("btnFBPublish", "ConfirmPublishing", 412, 150, ui.FBConfirmDialog);
		Button("btnFBExit", "FBConfirm_Exit_Click", 612, 150, ui.FBConfirmDialog);
		ui.FBLoadingCats = Sprite("FBLoadingCats", "loading_cats", 512, 450, ui.FBConfirmDialog);
		// The confirm dialog and its children start inactive, so Click cannot reach its buttons
		// until it is shown.
		ui.FBConfirmDialog.SetActive(false);

		// The sticker panel starts below the screen at y = -300. Its spring, which starts
		// disabled, targets y = 250.
		ui.stickerPanel = Obj("PanelSticker", 512, -300);
		SpringPosition stickerSpring = ui.stickerPanel.AddComponent<SpringPosition>();
		stickerSpring.target = new Vector3(512, 250, 0);
		stickerSpring.enabled = false;
		ui.stickerImage = Sprite("StickerImage", "", 512, -300, ui.stickerPanel);
		// The atlas is a prefab, so it stays inactive under the prefab holder.
		ui.stickerAtlas = Prefab("StickerAtlas").AddComponent<UIAtlas>();

		GameObject publisher = Obj("FBPublisher");
		// Both publishers share one object. The chained assignments give them the very same panel,
		// message, dialog, label and button references.
		FBPublishing ios = publisher.AddComponent<FBPublishing>();
		FBPublishingAndroid android = publisher.AddComponent<FBPublishingAndroid>();
		ios.levelChangePanel = android.levelChangePanel = panel;
		ios.internetMessage = android.internetMessage = ui.internetMessage;
		ios.FBPublishDialog = android.FBPublishDialog = ui.FBConfirmDialog;
		ios.FBMessage = android.FBMessage = ui.FBMessage;
		ios.FBPublishBtn = android.FBPublishBtn = ui.FBPublishBtn;
		ui.FBPublishInstance = publisher;
	}

	// A store button: the wired object, with its image button and scale effect on a child.
	static GameObject StoreButton(string name, string method, float x, float y)
	{
		// The outer object carries the wiring. Its Image child holds the image button, which
		// targets the Frame sprite, and the scale effect.
		GameObject button = Button(name, method, x, y);
		GameObject image = Obj("Image", x, y, 0, button);
		image.AddComponent<UIImageButton>().target = Sprite("Frame", "", x, y, image);
		image.AddComponent<UIButtonScale>();
		return button;
	}

	static void StoreMain()
	{
		Begin();
		StoreManager store = Obj("StoreManager").AddComponent<StoreManager>();
		store.cattreatCount = Label("lblCatTreats", "", 900, 700);
		// The three purchase buttons sit at x = 200, 512 and 824, and each has an Equipped sprite
		// below it at y = 170.
		store.InAppButton100 = StoreButton("btnTreats100", "Buy100CatTreat_Click", 200, 500);
		store.InAppButton250 = StoreButton("btnTreats250", "Buy250CatTreat_Click", 512, 500);
		store.InAppButton1000 = StoreButton("btnTreats1000", "Buy1000CatTreat_Click", 824, 500);
		store.SkateboardButton1 = StoreButton("btnSkateboard1", "BuySkateboard1_Click", 200, 250);
		store.SkateboardButton2 = StoreButton("btnSkateboard2", "BuySkateboard2_Click", 512, 250);
		store.SkateboardButton3 = StoreButton("btnSkateboard3", "BuySkateboard3_Click", 824, 250);
		store.Equiped100 = Sprite("Equipped1", "", 200, 170);
		store.Equiped250 = Sprite("Equipped2", "", 512, 170);
		store.Equiped1000 = Sprite("Equipped3", "", 824, 170);
		store.ButtonExit = Button("btnExit", "ExitStore", 100, 700);

		// The loading and message panels start inactive. The exit button of each is wired to
		// GoBackFromMsgPanel_Click.
		GameObject loading = Obj("PanelLoading", 512, 384);
		store.LoadingPanel = loading.AddComponent<UIPanel>();
		Label("lblLoading", "Loading...", 512, 384, loading);
		store.loadingScreenExitBtn = Button("btnLoadingExit", "GoBackFromMsgPanel_Click", 512, 250, loading);
		loading.SetActive(false);
		GameObject message = Obj("PanelMessage", 512, 384);
		store.MsgPanel = message.AddComponent<UIPanel>();
		Label("lblMessage", "No internet connection. Please try again later.", 512, 400, message);
		Button("btnMessageBack", "GoBackFromMsgPanel_Click", 512, 250, message);
		message.SetActive(false);
	}

	static void StoreBoards()
	{
		Begin();
		StoreBoards boards = Obj("StoreBoards").AddComponent<StoreBoards>();
		boards.lblAvailableCatTreatCount = Label("lblCatTreats", "", 900, 700);
		GameObject grid = Obj("PanelGrid");
		boards.panelGrild = grid.AddComponent<UIPanel>();
		boards.SelectedBoard = new UISprite[3];
		boards.ImgBtnSkBoards = new UIImageButton[3];
		for (int i = 0; i < 3; i++)
		{
			// The three boards sit at x = 200, 512 and 824, all wired to BoardSelect_Click.
			// Player.Click passes the pressed board object as the argument, which is the only
			// thing telling them apart.
			GameObject board = Button("Board" + (i + 1), "BoardSelect_Click", 200 + 312 * i, 384, grid);
			UIImageButton image = board.AddComponent<UIImageButton>();
			image.target = Sprite("BoardImage", "", 200 + 312 * i, 384, board);
			// Board 1 shows Skate01_normal. Boards 2 and 3 show Skate02_locked and Skate03_locked.
			image.normalSprite = i == 0 ? "Skate01_normal" : "Skate0" + (i + 1) + "_locked";
			boards.ImgBtnSkBoards[i] = image;
			boards.SelectedBoard[i] = Sprite("Selected" + (i + 1), "board_selected", 200 + 312 * i, 250, board);
		}
		GameObject confirm = Obj("PanelConfirm", 512, 384);
		boards.PanelMessage = confirm.AddComponent<UIPanel>();
		Label("lblConfirm", "Unlock this board with cat treats?", 512, 420, confirm);
		Button("btnYes", "MessageYes_Click", 412, 300, confirm);
		Button("btnNo", "MessageNo_Click", 612, 300, confirm);
		// The confirm panel starts inactive, so its Yes and No buttons cannot be clicked until it
		// is shown.
		confirm.SetActive(false);
		Button("btnBack", "Back_Click", 100, 700);
	}

	static void Gallery()
	{
		Begin();
		GameObject galleryObj = Obj("Gallery");
		ThumbnailController thumbnails = galleryObj.AddComponent<ThumbnailController>();
		PopupController popup = galleryObj.AddComponent<PopupController>();
		// The grid starts at (120, 620) with 160-pixel cells and at most 6 cells per line.
		thumbnails.galleryGrid = Obj("GalleryGrid", 120, 620).AddComponent<UIGrid>();
		thumbnails.galleryGrid.cellWidth = 160;
		thumbnails.galleryGrid.cellHeight = 160;
		thumbnails.galleryGrid.maxPerLine = 6;

		GameObject thumb = Prefab("Thumbnail");
		Thumbnail t = thumb.AddComponent<Thumbnail>();
		// The thumbnail's button object is a plain child, not a wired button.
		t.galleyButton = Obj("btnThumbnail", 0, 0, 0, thumb);
		t.frame = Sprite("Frame", "", 0, 0, thumb);
		t.image = Sprite("Image", "", 0, 0, thumb);
		t.star = Sprite("Star", "gallery_star", -30, -50, thumb);
		t.cat = Sprite("Cat", "gallery_cat", 30, -50, thumb);
		t.earnMsg = Label("lblEarn", "Earn", 0, -30, thumb);
		t.starCountMsg = Label("lblStarCount", "", -30, -60, thumb);
		t.cat200Msg = Label("lblCat200", "or 200", 30, -60, thumb);
		t.thumbButtonScale = thumb.AddComponent<UIButton>();
		thumbnails.galleryThumbnail = thumb;

		// None of the popup's buttons are wired, so clicking one by name sends OnClick to that
		// object.
		popup.popupParent = Obj("Popup");
		popup.sprite_Transperancy = Sprite("Transparency", "black", 512, 384, popup.popupParent).gameObject;
		popup.sprite_LockMessages = Sprite("PanelLockMessage", "lock_message", 512, 384, popup.popupParent).gameObject;
		popup.btn_Unlock = Obj("btnUnlock", 412, 250, 0, popup.popupParent);
		popup.btn_GoToStore = Obj("btnGoToStore", 412, 250, 0, popup.popupParent);
		popup.btn_CloseLocked = Obj("btnCloseLocked", 612, 250, 0, popup.popupParent);
		popup.preview_V = Obj("PanelPreviewV", 512, 384, 0, popup.popupParent);
		popup.preview_V_Image = Obj("PreviewVImage", 512, 400, 0, popup.popupParent);
		Sprite("PreviewV", "", 512, 400, popup.preview_V_Image);
		popup.btn_ClosePreview_V = Obj("btnClosePreviewV", 800, 700, 0, popup.preview_V);
		popup.preview_H = Obj("PanelPreviewH", 512, 384, 0, popup.popupParent);
		popup.preview_H_Image = Obj("PreviewHImage", 512, 400, 0, popup.popupParent);
		Sprite("PreviewH", "", 512, 400, popup.preview_H_Image);
		popup.btn_ClosePreview_H = Obj("btnClosePreviewH", 900, 650, 0, popup.preview_H);
		popup.applyToSkateBoard = Obj("PanelApplySkateboard", 512, 100, 0, popup.popupParent);
		popup.btn_ApplySkateBoard = Obj("btnApplySkateboard", 512, 100, 0, popup.applyToSkateBoard);
		// Ten popup parts start inactive and are hidden from Find and Show. The popup parent
		// itself stays active.
		foreach (GameObject hidden in new[] { popup.sprite_Transperancy, popup.sprite_LockMessages, popup.btn_Unlock, popup.btn_GoToStore,
			popup.btn_CloseLocked, popup.preview_V, popup.preview_V_Image, popup.preview_H, popup.preview_H_Image, popup.applyToSkateBoard })
			hidden.SetActive(false);
		popup.availableCatAmount = Label("lblCatTreats", "", 850, 720);
		popup.availableStarAmount = Label("lblStars", "", 700, 720);

		// The exit object is a plain, unwired object handed to ExitButton.
		Obj("ExitGallery").AddComponent<ExitButton>().exit_gallery = Obj("btnExitGallery", 80, 720);
	}
	#endregion
}
