// Plays the host's part for Unity: these builders stand in for the Unity scenes (art is a blank placeholder).
using SimpleSQL;
using UnityEngine;

/// <summary>
/// One builder per scene. Each makes only the objects, components, tags and inspector references the scripts
/// look up or use, laid out as NGUI would: an orthographic camera of size 1 over a 720x1280 screen, and a
/// "UI Root" scaled 2/1280 so that one UI unit is one pixel. Board cells are 80 units.
/// </summary>
public static class Scenes
{
	public static readonly string[] GameScenes = { "GameScene", "GameScene_TimeWater", "GameScene_Frozen" };

	public static void RegisterAll()
	{
		Engine.RegisterScene("HomeScene", HomeScene);
		Engine.RegisterScene("MapScene", MapScene);
		Engine.RegisterScene("LoadingScene", LoadingScene);
		Engine.RegisterScene("ShopScene", ShopScene);
		foreach (string name in GameScenes)
		{
			Engine.RegisterScene(name, () => GameScene(name == "GameScene_TimeWater"));
		}
	}

	// ---- small makers ----

	/// <summary>A new object under parent at local (x, y), local scale 1.</summary>
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(1, 1, 1);
		if (!active)
			go.SetActive(false);
		return go;
	}

	static UILabel Label(GameObject parent, string name, float x = 0, float y = 0)
	{
		UILabel l = Obj(name, parent, x, y).AddComponent<UILabel>();
		l.text = "";
		return l;
	}

	static Animator Anim(GameObject go, string boolName = null, bool value = false)
	{
		Animator a = go.AddComponent<Animator>();
		if (boolName != null)
			a.SetBool(boolName, value);
		return a;
	}

	/// <summary>An effect that plays when its "invisible" goes false and hides itself after the clip.</summary>
	static GameObject Fx(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<HelperController>();
		Anim(go, "invisible", true).AddEvent("invisible", false, 0.5f, "setInvisible");
		return go;
	}

	static void Hide(GameObject go)
	{
		go.transform.localScale = new Vector3(0, 1, 1);
	}

	/// <summary>The database object, the camera and the UI Root, common to every scene.</summary>
	static GameObject Common(out Camera cam)
	{
		GameObject db = Obj("DBManager");
		db.tag = "DBManager";
		db.AddComponent<SimpleSQLManager>().scriptPath = "Resources/Game.sql";
		db.AddComponent<DBManager>();
		GameObject camera = Obj("Camera");
		cam = camera.AddComponent<Camera>();
		cam.orthographicSize = 1;
		camera.AddComponent<CamRatio>();
		camera.AddComponent<AudioListener>();
		GameObject root = Obj("UI Root");
		root.transform.localScale = new Vector3(2f / 1280, 2f / 1280, 2f / 1280);
		return root;
	}

	// ---- scenes ----

	static void HomeScene()
	{
		Camera cam;
		GameObject root = Common(out cam);
		GameObject go = Obj("HomeController", root);
		HomeController home = go.AddComponent<HomeController>();
		home.audioButton = go.AddComponent<AudioSource>();
		home.diagSetting = Obj("diagSetting", root);
		Hide(home.diagSetting);
		home.imgV = Obj("imgV", home.diagSetting);
	}

	static void MapScene()
	{
		Camera cam;
		GameObject root = Common(out cam);
		GameObject go = Obj("MapController", root);
		MapController map = go.AddComponent<MapController>();
		map.audioButton = go.AddComponent<AudioSource>();
		map.gMoney = Label(root, "gMoney", -250, 600).gameObject;
		map.lblStar = Label(root, "lblStar", 250, 600);
		map.lsStarSprite = new Sprite[6];
		for (int i = 0; i < 6; i++)
			map.lsStarSprite[i] = new Sprite((i < 3 ? "starEmpty" : "starFull") + (i % 3 + 1));

		GameObject view = Obj("scrollView", root);
		map.scroolBar = view.AddComponent<UIScrollView>();
		GameObject levels = Obj("Levels", view);
		levels.AddComponent<AudioSource>();
		Obj("imgCurrLevel", levels);
		for (int n = 1; n <= 50; n++)
		{
			// A winding path up the map, five buttons a row.
			int r = (n - 1) / 5, c = (n - 1) % 5;
			GameObject b = Obj("Level" + n, levels, (r % 2 == 0 ? c : 4 - c) * 130 - 260, r * 160 - 500);
			b.AddComponent<UIButton>();
			b.AddComponent<LevelController>().level = n;
			Label(b, "lblLevel");
			Label(b, "lblStarReq");
			Label(b, "lblStarTotal");
			GameObject star = Obj("star", b);
			Anim(star);
			for (int i = 1; i <= 3; i++)
				Obj("star" + i, star).AddComponent<SpriteRenderer>();
			Anim(Obj("khoa", b), "isLocked", true);
		}
		GameObject clouds = Obj("clouds", view);
		CloudController cc = clouds.AddComponent<CloudController>();
		for (int i = 1; i <= 10; i++)
		{
			GameObject cloud = Obj("cloud" + i, clouds, 0, 5 * 160 * i - 500);
			Anim(cloud, "isLocked", true);
			cc.lsCloud.Add(cloud.transform);
		}

		GameObject msg = Obj("pMessege", root, 0, 0, false);
		map.pMessege = msg.AddComponent<UIPanel>();
		map.lblMsg = Label(msg, "lblMsg");
	}

	static void LoadingScene()
	{
		Camera cam;
		GameObject root = Common(out cam);
		LoadingController lc = Obj("LoadingController", root).AddComponent<LoadingController>();
		lc.loadingBar = Obj("loadingBar", root).AddComponent<UISlider>();
	}

	static void ShopScene()
	{
		Camera cam;
		GameObject root = Common(out cam);
		Shop(root);
		GameObject go = Obj("ButtonController", root);
		go.AddComponent<ButtonController>().audioButton = go.AddComponent<AudioSource>();
	}

	/// <summary>The shop widgets with their ShopController; the shop scene and the in-game shop layer share them.</summary>
	static ShopController Shop(GameObject parent)
	{
		GameObject go = Obj("ShopController", parent);
		ShopController shop = go.AddComponent<ShopController>();
		shop.audioButton = go.AddComponent<AudioSource>();
		shop.bgAudio = go.AddComponent<AudioSource>();
		shop.listener = go.AddComponent<AudioListener>();
		shop.lblStarTot = Label(go, "lblStarTot", 250, 600);
		shop.item6 = Obj("item6", go);
		shop.imgPack1 = Obj("imgPack1", go, -200, 0).AddComponent<UISprite>();
		shop.imgPack2 = Obj("imgPack2", go, 0, 0).AddComponent<UISprite>();
		shop.imgPack3 = Obj("imgPack3", go, 200, 0).AddComponent<UISprite>();
		shop.lblPack1 = Label(go, "lblPack1", -200, -60);
		shop.lblPack2 = Label(go, "lblPack2", 0, -60);
		shop.lblPack3 = Label(go, "lblPack3", 200, -60);
		shop.lblCoinPack1 = Label(go, "lblCoinPack1", -200, -100);
		shop.lblCoinPack2 = Label(go, "lblCoinPack2", 0, -100);
		shop.lblCoinPack3 = Label(go, "lblCoinPack3", 200, -100);
		shop.scrBar = Obj("scrBar", go, 0, 300).AddComponent<UIScrollBar>();
		shop.imgNext = Obj("imgNext", go, 320, 300);
		shop.imgBack = Obj("imgBack", go, -320, 300, false);
		shop.panelDialog = Obj("panelDialog", go, 0, 0, false);
		shop.confirmTable = Obj("confirmTable", shop.panelDialog);
		shop.confirmTable.transform.localScale = new Vector3(0, 0, 1);
		shop.messTable = Obj("messTable", shop.panelDialog);
		shop.messTable.transform.localScale = new Vector3(0, 0, 1);
		Label(Obj("Foreground", shop.messTable), "lblText");
		return shop;
	}

	/// <summary>
	/// The three game scenes. Classic and frozen: firstBlock is the top-right cell, rows go down and columns
	/// left. Time water: firstBlock is the bottom-left cell, rows go up and the column number falls to the right.
	/// </summary>
	static void GameScene(bool timeWater)
	{
		Camera cam;
		GameObject root = Common(out cam);
		Obj("bg", root).AddComponent<ScaleScript>();
		GameObject frame = Obj("khungChoi", root);
		frame.AddComponent<UIWidget>().localSize = new Vector2(768, 1054);

		GameObject pBlock = Obj("pBlock", root);
		GameObject first = Obj("firstBlock", pBlock, timeWater ? -320 : 320, timeWater ? -240 : 400);
		GameObject last = Obj("lastBlock", pBlock, timeWater ? 320 : -320, timeWater ? 80 : -240);
		GameObject border = Obj("Border", pBlock, 0, -300);
		border.tag = "Border";
		border.AddComponent<BoxCollider2D>().size = new Vector2(720, 20);

		// MapCreator before GameManager: Start runs in creation order.
		MapCreator creator = Obj("MapCreator", root).AddComponent<MapCreator>();
		creator.khungChoi = frame;
		creator.firstBlock = first;
		creator.lastBlock = last;

		GameObject gmObj = Obj("GameManager", root);
		GameManager gm = gmObj.AddComponent<GameManager>();
		gm.cam = cam;
		gm.firstBlock = first;
		gm.audioWin = gmObj.AddComponent<AudioSource>();
		gm.audioLose = gmObj.AddComponent<AudioSource>();
		gm.audioTouch = gmObj.AddComponent<AudioSource>();
		gm.audioBlockDes = gmObj.AddComponent<AudioSource>();
		gm.bgMusic = gmObj.AddComponent<AudioSource>();
		gm.audioCool = gmObj.AddComponent<AudioSource>();
		gm.audioGreat = gmObj.AddComponent<AudioSource>();
		gm.audioEx = gmObj.AddComponent<AudioSource>();
		gm.audioLighting = gmObj.AddComponent<AudioSource>();

		// HUD
		gm.pHUD = Obj("pHUD", root, 0, 560);
		gm.lblLevel = Label(gm.pHUD, "lblLevel", -280, 0);
		gm.lblMove = Label(gm.pHUD, "lblMove", -140, 0);
		gm.lblScore = Label(gm.pHUD, "lblScore", 0, 0);
		gm.lblRow = Label(gm.pHUD, "lblRow", 140, 0);
		gm.progressSprite = Obj("progressSprite", gm.pHUD, 0, -60).transform;
		gm.movePoint = Obj("movePoint", gm.pHUD, 280, 0);
		gm.pWater = Obj("pWater", root);
		if (timeWater)
		{
			// Starts at the bottom of the screen (world y -1); GameManager raises it.
			GameObject water = Obj("water", gm.pWater, 0, -640);
			water.tag = "WaterManager";
		}

		// Pause menu, more-moves / item dialog, in-game shop
		GameObject pExit = Obj("pExit", root, 0, 0, false);
		gm.pExit = pExit;
		gm.panelShop = Obj("panelShop", root, 0, 0, false);
		gm.moveTable = Anim(Obj("moveTable", gm.panelShop));
		gm.itemTable = Anim(Obj("itemTable", gm.panelShop));
		gm.shopLayer = Obj("shopLayer", root, 0, 0, false);
		gm.shopController = Shop(gm.shopLayer);

		// Tutorials
		GameObject pTUT = Obj("pTUT", root, 0, 0, false);
		gm.pTUT = pTUT;
		gm.tut = Obj("tut", pTUT);
		Anim(gm.tut);
		Obj("btnExit", Obj("Foreground", gm.tut));
		gm.pTutItem = Obj("pTutItem", root, 0, 0, false);
		gm.tutItem = Obj("tutItem", gm.pTutItem);
		Anim(gm.tutItem);
		gm.textTut = Label(gm.tutItem, "textTut");
		gm.btnX = Obj("btnX", gm.tutItem, 300, 200);
		gm.hand = Obj("hand", gm.pTutItem, 0, 0, false);
		Anim(gm.hand, "isOff", true);

		// Items 1..5: the button "ItemN" holds the selection mark imgItemN, the item sprite itemN that plays the
		// item's animation, and its effect "GameObject".
		gm.pItems = Obj("pItems", root, 0, -520);
		GameObject[] items = new GameObject[6];
		GameObject[] sprites = new GameObject[6];
		GameObject[] marks = new GameObject[6];
		UILabel[] counts = new UILabel[6];
		for (int n = 1; n <= 5; n++)
		{
			GameObject it = Obj("Item" + n, gm.pItems, -280 + 140 * (n - 1), 0);
			items[n] = it;
			it.AddComponent<UIButton>();
			ButtonOn(it, pExit, pTUT);
			marks[n] = Obj("imgItem" + n, it);
			Hide(marks[n]);
			sprites[n] = Obj("item" + n, it);
			ItemRenderer ir = sprites[n].AddComponent<ItemRenderer>();
			ir.audioItem = sprites[n].AddComponent<AudioSource>();
			Animator a = Anim(sprites[n], "invi", true);
			a.AddEvent("invi", false, 0.1f, "SetGameStateUseItem");
			a.AddEvent("invi", false, 0.3f, "PlayAudioItem");
			if (n == 1)
				a.AddEvent("invi", false, 0.3f, "DestroyBlockByItem1");
			// Shovel (2) and chisel (5) are ended by GameManager after 1.7 s.
			if (n != 2 && n != 5)
				a.AddEvent("invi", false, 0.6f, "InvisibleItem");
			Fx(it, "GameObject");
			counts[n] = Label(it, "lblItem" + n, 0, -50);
		}
		gm.item1 = sprites[1]; gm.item2 = sprites[2]; gm.item3 = sprites[3]; gm.item4 = sprites[4]; gm.item5 = sprites[5];
		gm.imgItem1 = marks[1]; gm.imgItem2 = marks[2]; gm.imgItem3 = marks[3]; gm.imgItem4 = marks[4]; gm.imgItem5 = marks[5];
		gm.lblItem1 = counts[1]; gm.lblItem2 = counts[2]; gm.lblItem3 = counts[3]; gm.lblItem4 = counts[4]; gm.lblItem5 = counts[5];
		gm.posItem1 = items[1]; gm.posItem2 = items[2]; gm.posItem3 = items[3]; gm.posItem4 = items[4]; gm.posItem5 = items[5];
		gm.item2Start = Obj("item2Start", root, -400, 0);
		gm.item2Finish = Obj("item2Finish", root, 400, 0);
		gm.item5Start = Obj("item5Start", root, 0, 500);
		gm.item5Finish = Obj("item5Finish", root, 0, -400);

		// Lightning skill: the first-time dialog (its own ButtonController closes pLighting), the dragged item,
		// the bolt and where it starts.
		gm.pLighting = Obj("pLighting", root, 0, 0, false);
		gm.diagLighting = Obj("diagLighting", gm.pLighting);
		Anim(gm.diagLighting, "lightingoff", true);
		ButtonOn(gm.diagLighting, pExit, gm.pLighting);
		gm.itmLighting = Obj("itmLighting", root, 300, -420);
		Anim(gm.itmLighting, "itmLightingOff", true);
		gm.lighting = Fx(root, "lighting");
		Obj("Sprite", gm.lighting);
		gm.startLighting = Obj("startLighting", root, 0, 640).transform;
		gm.bgFX = Obj("bgFX", root, 0, 0, false);

		// Combo popups, the fire blast's particles and the skill-move bolt
		gm.lsCombo = new Transform[] { Fx(root, "comboCool").transform, Fx(root, "comboGreat").transform, Fx(root, "comboEx").transform };
		gm.lsParticlePos = new GameObject[5];
		for (int i = 0; i < 5; i++)
			gm.lsParticlePos[i] = Obj("particlePos" + (i + 1), root, -240 + 120 * i, 200);
		gm.lsParticleMove = new GameObject[3];
		for (int i = 0; i < 3; i++)
			gm.lsParticleMove[i] = Fx(root, "particleMove" + (i + 1));
		gm.particleIdle = Obj("particleIdle", root);
		gm.skillMove = Obj("skillMove", root);
		Fx(gm.skillMove, "GameObject");

		// End popup
		GameObject end = Obj("endPopup", root, 0, 0, false);
		gm.endPopup = end;
		EndgameController eg = end.AddComponent<EndgameController>();
		eg.audioPop = end.AddComponent<AudioSource>();
		eg.winPopup = Obj("winPopup", end, 0, 0, false);
		Obj("light", eg.winPopup).AddComponent<LightController>();
		eg.losePopup = Obj("losePopup", end, 0, 0, false);
		eg.gScore = Label(end, "lblEndScore", 0, 100).gameObject;
		Label(end, "lblHighScore", 0, 40);
		eg.lsParticle = new GameObject[] { Obj("particleWin", end, 0, 0, false), Obj("particleLose", end, 0, 0, false) };
		eg.lsStar = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			eg.lsStar[i] = Obj("star" + (i + 1), eg.winPopup, -120 + 120 * i, 200);
			Anim(eg.lsStar[i], "invisible", true);
		}

		ButtonOn(Obj("ButtonController", root), pExit, pTUT);
	}

	static void ButtonOn(GameObject go, GameObject pExit, GameObject pTUT)
	{
		ButtonController b = go.AddComponent<ButtonController>();
		b.audioButton = go.AddComponent<AudioSource>();
		b.pExit = pExit;
		b.pTUT = pTUT;
	}
}
