// Part of the start (host/). Stands in for the game's prefab files: each prefab holds just the
// children, tags, layers and components that the scripts look up, with
// placeholder art. Registered under their Resources paths, or held for inspector fields.
using UnityEngine;
using UnityEngine.UI;
using static Make;

static class Prefabs
{
	public static GameObject colorMatchFish, colorlessFish, escapedFish, speedUpRow, specialLevel;
	public static GameObject mermaidIdleOrange, mermaidIdlePink, mermaidIdlePurple, mermaidIdleTeal;
	public static GameObject mermaidWinOrange, mermaidWinPink, mermaidWinPurple, mermaidWinTeal;

	public static void Create()
	{
		// Resources.Load paths used in src.
		Register("Level/Bubble", BubblePfb);
		Register("Level/TrappedFishMesh", TrappedFishMeshPfb);
		Register("Level/BubbleTubePlug", BubbleTubePlugPfb);
		Register("Level/FishCatcher", () => FishCatcherPfb(null));
		Register("Level/NetOneWay", NetOneWayPfb);
		Register("Level/Tube", TubePfb);
		Register("Level/SideWall", () => SideWallPfb("SideWall", null));
		Register("Level/AimLineDot", AimLineDotPfb);
		Register("Level/BubblePopFX", () => FX("BubblePopFX"));
		Register("Level/OiledPopFX", () => FX("OiledPopFX"));
		Register("Level/PufferPopFX", () => FX("PufferPopFX"));
		Register("Level/TubePluggedFX", () => FX("TubePluggedFX"));
		Register("Level/TubePlugMesh", TubePlugMeshPfb);
		for (int i = 4; i <= 7; i++) {
			string name = "SuperBubble" + i;
			Register("Level/" + name, () => SuperBubblePfb(name));
		}
		Register("Level/WinDanceFish", () => EscapedFishPfb("WinDanceFish"));
		Register("Map/MapPathText", MapPathTextPfb);
		Register("Map/UnlockedParticles", () => Go("UnlockedParticles"));
		Register("UI/PointsEarnedText", PointsEarnedTextPfb);
		Register("UI/SkippableTimer", SkippableTimerPfb);
		Engine.RegisterResource("UI/IconTrappedFish", Art.trappedFishIcon);
		Engine.RegisterResource("UI/IconPlugTubes", Art.plugTubesIcon);
		Engine.RegisterResource("UI/iconSuperBubPuffer", Art.pufferIcon);
		Engine.RegisterResource("Sprites/mermaidAT-talking", Art.mermaidTalking);

		// Prefabs that inspector fields hold.
		colorMatchFish = Engine.BuildPrefab(() => FishPfb("ColorMatchFish", false));
		colorlessFish = Engine.BuildPrefab(() => FishPfb("ColorlessFish", true));
		escapedFish = Engine.BuildPrefab(() => EscapedFishPfb("EscapedFish"));
		speedUpRow = Engine.BuildPrefab(SpeedUpRowPfb);
		mermaidIdleOrange = Engine.BuildPrefab(() => MermaidPfb("MermaidIdleOrange"));
		mermaidIdlePink = Engine.BuildPrefab(() => MermaidPfb("MermaidIdlePink"));
		mermaidIdlePurple = Engine.BuildPrefab(() => MermaidPfb("MermaidIdlePurple"));
		mermaidIdleTeal = Engine.BuildPrefab(() => MermaidPfb("MermaidIdleTeal"));
		mermaidWinOrange = Engine.BuildPrefab(() => MermaidPfb("MermaidWinOrange"));
		mermaidWinPink = Engine.BuildPrefab(() => MermaidPfb("MermaidWinPink"));
		mermaidWinPurple = Engine.BuildPrefab(() => MermaidPfb("MermaidWinPurple"));
		mermaidWinTeal = Engine.BuildPrefab(() => MermaidPfb("MermaidWinTeal"));
		specialLevel = Engine.BuildPrefab(SpecialLevelPfb);
	}

	static void Register(string path, System.Func<GameObject> build)
	{
		Engine.RegisterResource(path, Engine.BuildPrefab(build));
	}

	// ---- Level content -----------------------------------------------------------------------

	/// <summary>A grid bubble. Its colour comes from its shared material (Colorable.Awake): one of
	/// ColorManager's bubble materials, or a goal material, which turns it into a trapped fish.</summary>
	static GameObject BubbleOf(string name, GameObject parent, string mat)
	{
		GameObject go = Go(name, parent, "Bubble", MyDefault);
		MeshOf(go, Art.mats[mat]);
		go.Add<CircleCollider2D>(c => c.radius = Layout.bubbleRad);
		go.Add<Colorable>();
		go.Add<Matchable>();
		go.Add<Poppable>();
		go.Add<Stickable>();
		// Poppable and Stickable look it up in Awake; it does nothing while the bubble is in the grid.
		go.Add<Floatable>();
		return go;
	}

	static GameObject BubblePfb()
	{
		return BubbleOf("Bubble", null, "whiteBubbleMat");
	}

	static GameObject TrappedFishMeshPfb()
	{
		GameObject go = Go("TrappedFishMesh");
		MeshOf(go, Art.mats["whiteFishMat"]);
		return go;
	}

	/// <summary>A bubble that plugs a pollution tube when popped; white, so any fish matches it.</summary>
	static GameObject BubbleTubePlugPfb()
	{
		GameObject go = Go("BubbleTubePlug", null, "Bubble", MyDefault);
		MeshOf(go, Art.mats["whiteBubbleMat"]);
		go.Add<CircleCollider2D>(c => c.radius = Layout.bubbleRad);
		go.Add<TubePlug>();
		go.Add<Colorable>();
		go.Add<Matchable>();
		go.Add<Poppable>();
		go.Add<Stickable>();
		return go;
	}

	static GameObject FishCatcherPfb(GameObject parent)
	{
		GameObject go = Go("FishCatcher", parent, "FishCatcher");
		go.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
		return go;
	}

	static GameObject NetOneWayPfb()
	{
		GameObject go = Go("NetOneWay", null, null, MyDefault);
		go.Add<BoxCollider2D>(c => c.size = new Vector2(1f, 0.1f));
		return go;
	}

	static GameObject TubePfb()
	{
		GameObject go = Go("Tube", null, null, MyDefault);
		go.Add<PollutionTube>(t => { t.period = 2; t.launchVector = new Vector2(0f, 1f); });
		GameObject mesh = Go("TubeMesh", go);
		MeshOf(mesh, Art.tubeMat);
		mesh.Add<Glowable>();
		return go;
	}

	static GameObject TubePlugMeshPfb()
	{
		GameObject go = Go("TubePlugMesh");
		MeshOf(go, Art.plugMat);
		return go;
	}

	/// <summary>A tall wall (tag Wall, layer MyDefault) that the aim line and the fish bounce off.</summary>
	static GameObject SideWallPfb(string name, GameObject parent)
	{
		GameObject go = Go(name, parent, "Wall", MyDefault);
		go.Add<BoxCollider2D>(c => c.size = new Vector2(0.2f, 40f));
		return go;
	}

	static GameObject AimLineDotPfb()
	{
		GameObject go = Go("AimLineDot");
		go.Add<SpriteRenderer>(r => r.sprite = Art.dot);
		return go;
	}

	/// <summary>A pop or plug effect; nothing in src destroys it, so it times itself out.</summary>
	static GameObject FX(string name)
	{
		GameObject go = Go(name);
		go.Add<KillTimer>(k => k.timeToDie = 1f);
		return go;
	}

	/// <summary>A super bubble: no renderer on the root, its mesh is child 0 named Mesh.</summary>
	static GameObject SuperBubblePfb(string name)
	{
		GameObject go = Go(name, null, "Bubble", MyDefault);
		MeshOf(Go("Mesh", go), Art.mats["redPufferMat"]);
		go.Add<CircleCollider2D>(c => c.radius = Layout.bubbleRad);
		go.Add<SuperBubble>();
		go.Add<Colorable>();
		go.Add<Matchable>();
		go.Add<Poppable>();
		go.Add<Stickable>();
		go.Add<PufferFish>();
		return go;
	}

	// ---- Fish (FishManager's inspector fields) -----------------------------------------------

	/// <summary>Child 0 is the mesh that Swimmable and EscapedFish turn.</summary>
	static void FishMeshOf(GameObject fish)
	{
		MeshOf(Go("FishMesh", fish), Art.mats["whiteFishMat"]);
	}

	/// <summary>A fish that the player launches: tag Fish, layer Default (the aim line's cast from
	/// its centre must not hit it), a solid circle first, and a tap trigger child.</summary>
	static GameObject FishPfb(string name, bool colorless)
	{
		GameObject go = Go(name, null, "Fish", 0);
		FishMeshOf(go);
		GameObject drag = Go("DragStartTrigger", go);
		drag.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
		drag.Add<DragStartTrigger>();
		// Light, so that one physics step of the launch force (at most about 100) gives some 10
		// units a second; a little drag settles it at its catcher.
		go.Add<Rigidbody2D>(rb => { rb.mass = 0.2f; rb.drag = 1f; rb.constraints = RigidbodyConstraints2D.FreezeRotation; });
		go.Add<CircleCollider2D>(c => c.radius = 0.3f);
		go.Add<Fish>();
		go.Add<Swimmable>();
		go.Add<ColorableFish>();
		if (colorless) {
			go.Add<ColorlessFish>();
		} else {
			go.Add<ColorMatchFish>();
		}
		return go;
	}

	/// <summary>A freed fish that swims away and is removed later; the win dance fish are the same.</summary>
	static GameObject EscapedFishPfb(string name)
	{
		GameObject go = Go(name);
		FishMeshOf(go);
		go.Add<Rigidbody2D>();
		go.Add<EscapedFish>();
		go.Add<ColorableFish>();
		go.Add<KillTimer>();
		return go;
	}

	// ---- UI ----------------------------------------------------------------------------------

	static GameObject MapPathTextPfb()
	{
		GameObject go = Ui("MapPathText", null);
		go.Add<Text>();
		go.Add<Button>();
		go.Add<MapButton>();
		return go;
	}

	static GameObject PointsEarnedTextPfb()
	{
		GameObject go = Ui("PointsEarnedText", null);
		go.Add<Text>();
		go.Add<CanvasGroup>();
		go.Add<CanvasGroupFader>(f => { f.fadeInTime = 0.25f; f.fullyOpaqueTime = 1f; f.fadeOutTime = 0.5f; f.destroyOnComplete = true; });
		return go;
	}

	/// <summary>An upgrade timer in the HUD; tapping it opens the speed-ups dialog.</summary>
	static GameObject SkippableTimerPfb()
	{
		GameObject go = Ui("SkippableTimer", null);
		go.Add<Button>();
		SkippableTimer timer = go.Add<SkippableTimer>();
		go.Add<OnClickCall>(c => c.Set(timer, "ShowSpeedUpsDialog"));
		Label("TimeRemainingText", Ui("ProgressMeter", go));
		Label("UpgradingText", go);
		return go;
	}

	/// <summary>One row of the speed-ups list (TimerSpeedUpsDialog.speedUpPrefab).</summary>
	static GameObject SpeedUpRowPfb()
	{
		GameObject go = Ui("SpeedUpRow", null);
		Label("NameText", go);
		Label("NumberText", go);
		GameObject use = Ui("UseBuyButton", go);
		use.Add<Button>();
		Label("Text", use);
		return go;
	}

	static GameObject MermaidPfb(string name)
	{
		GameObject go = Ui(name, null);
		go.Add<Image>();
		go.Add<AnimateSprite>(a => a.sprites = Art.Sprites(name, 4));
		return go;
	}

	// ---- The special level (OffPathLevel.specialLevelGO) -------------------------------------

	/// <summary>A small authored bonus level. LevelManager instantiates it without FinishLevel, so it
	/// carries its own side walls. Bubbles take their colours from their materials; the red goal
	/// material makes a trapped fish.</summary>
	static GameObject SpecialLevelPfb()
	{
		GameObject level = Go("BonusLevel1");
		level.Add<LoseableFishCounter>();
		level.Add<SpecialLevel>(s => { s.specialStartLevelGoal = "Free the Puffer! "; s.specialStartLevelSprite = Art.pufferIcon; });

		GameObject clusters = Go("Clusters", level);
		GameObject cluster = Go("Cluster", clusters);
		Rigidbody2D rb = cluster.Add<Rigidbody2D>(r => { r.gravityScale = 0f; r.constraints = RigidbodyConstraints2D.FreezeRotation; });
		cluster.Add<CircleCollider2D>(c => { c.radius = 0.5f; c.isTrigger = true; });
		cluster.Add<Floatable>(f => f.rb = rb);
		string[] rows = {
			"red red blue blue",
			"yellow redGoal blue",
			"yellow yellow red red",
		};
		for (int y = 0; y < rows.Length; y++) {
			string[] colors = rows[y].Split(' ');
			for (int x = 0; x < colors.Length; x++) {
				Vector2 pos = Layout.GridPositionToVector2(new GridPosition(x - 2, 1 - y));
				bool goal = colors[x].EndsWith("Goal");
				string mat = goal ? colors[x].Replace("Goal", "") + "GoalBubbleMat" : colors[x] + "BubbleMat";
				BubbleOf("Bubble", cluster, mat).At(pos.x, pos.y);
			}
		}

		GameObject catchers = Go("FishCatchers", level);
		Vector2 catcherPos = Layout.GridPositionToVector2(new GridPosition(0, -6));
		FishCatcherPfb(catchers).At(catcherPos.x, catcherPos.y);

		GameObject walls = Go("Walls", level);
		SideWallPfb("SideWallLeft", walls).At(-3f, 0f);
		SideWallPfb("SideWallRight", walls).At(3f, 0f).transform.Rotate(new Vector3(0, 0, 180));
		return level;
	}
}
