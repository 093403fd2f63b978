// Part of the start (host/). Stands in for the game's "Levels" scene:
// the level managers, the level camera, the aim line and the level UI. Levels themselves are
// made at run time (generated, or instantiated from a level prefab) under LevelManagers.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Make;

static class LevelsScene
{
	public static void Build()
	{
		GameObject root = Go("LevelsScene");
		root.Add<LevelsSceneStatus>();
		Go("EventSystem", root).Add<EventSystem>();

		GameObject managers = Go("LevelManagers", root, "LevelManagers");
		LevelReferencesManager lr = managers.Add<LevelReferencesManager>();
		lr.levelSceneGO = root;
		lr.levelManagersGO = managers;
		lr.colorMG = managers.Add<ColorManager>(SetMaterials);
		lr.matchableMG = managers.Add<MatchableManager>(m => m.newBubbleSFX = Art.newBubbleSFX);
		lr.mermaidsMG = managers.Add<MermaidsManager>();
		lr.fishMG = managers.Add<FishManager>(f => {
			f.colorMatchFishPfb = Prefabs.colorMatchFish;
			f.colorlessFishPfb = Prefabs.colorlessFish;
			f.escapedFishPfb = Prefabs.escapedFish;
		});
		lr.generateLevel = managers.Add<GenerateLevel>();
		lr.clustersMG = managers.Add<ClustersMangager>();
		managers.Add<LvlGenClusterNet>();
		managers.Add<LvlGenCopyMirror>();
		managers.Add<LvlGenColorType>();
		managers.Add<LvlGenWalls>();
		managers.Add<LvlGenTubes>();
		managers.Add<AudioSource>();
		lr.poppableMG = managers.Add<PoppableManager>(p => p.popSFX.AddRange(Art.Clips("pop", 3)));
		lr.affirmationMG = managers.Add<AffirmationManager>(a => {
			a.affirmSpriteLvOne = Art.Sprites("affirm", 3);
			a.affirmAudioClip = Art.Clips("affirmVoice", 3);
		});
		lr.winFishBlast = managers.Add<WinFishBlast>();
		lr.winDancingFishMG = managers.Add<WinDancingFishManager>(w => { w.minX = -2.5f; w.maxX = 2.5f; w.minY = -4f; w.maxY = -1f; });
		lr.continuousTransform = managers.Add<ContinuousTransform>();

		GameObject camGO = Go("Main Camera", root, "MainCamera").At(0f, 0f, -10f);
		camGO.Add<Camera>(c => c.fieldOfView = 60f);
		// LevelCamera only pushes this body (springs toward the fish, the bubbles and its depth), so
		// its drag is what settles it; without drag it swings by several units for ever.
		camGO.Add<Rigidbody>(rb => { rb.useGravity = false; rb.drag = 10f; });
		lr.levelCamera = camGO.Add<LevelCamera>();

		lr.aimline = Go("AimLine", root).Add<AimLine>();
		lr.mainLight = Go("Directional Shadows", root).Add<Light>(l => l.intensity = 1f);

		GameObject canvas = Ui("LevelCanvas", root);
		lr.levelCanvasGO = canvas;
		GameObject loseable = Ui("LoseableUI", canvas);
		foreach (string bar in new[] { "PercentBarMatchableFish", "PercentBarSpecialFish" }) {
			GameObject barGO = Ui(bar, loseable);
			Label("Label", barGO);
			Ui("Bar", barGO).Add<Image>();
		}
		Label("TimerText", loseable);
		Ui("TimeLowOverlay", loseable).Add<Image>(i => i.color = new Color(1f, 0f, 0f, 0f));
		GameObject energyBar = Ui("FishEnergyBar", canvas);
		Ui("Bar", energyBar).Add<Image>(i => i.color = new Color(1f, 1f, 0f, 0.5f));
		lr.fishEnergyBar = energyBar.Add<FishEnergyBar>();

		MermaidsManager mermaids = lr.mermaidsMG;
		GameObject left = Ui("MermaidLeft", canvas);
		GameObject right = Ui("MermaidRight", canvas);
		mermaids.MermaidLeftT = left.transform;
		mermaids.MermaidRightT = right.transform;
		mermaids.MermaidLeftIdleNoColorGO = Mermaid("MermaidLeftIdleNoColor", left);
		mermaids.MermaidLeftWinNoColorGO = Mermaid("MermaidLeftWinNoColor", left).Off();
		mermaids.MermaidRightIdleNoColorGO = Mermaid("MermaidRightIdleNoColor", right);
		mermaids.MermaidRightWinNoColorGO = Mermaid("MermaidRightWinNoColor", right).Off();
		mermaids.mermaidIdleOrangePfb = Prefabs.mermaidIdleOrange;
		mermaids.mermaidIdlePinkPfb = Prefabs.mermaidIdlePink;
		mermaids.mermaidIdlePurplePfb = Prefabs.mermaidIdlePurple;
		mermaids.mermaidIdleTealPfb = Prefabs.mermaidIdleTeal;
		mermaids.mermaidWinOrangePfb = Prefabs.mermaidWinOrange;
		mermaids.mermaidWinPinkPfb = Prefabs.mermaidWinPink;
		mermaids.mermaidWinPurplePfb = Prefabs.mermaidWinPurple;
		mermaids.mermaidWinTealPfb = Prefabs.mermaidWinTeal;

		lr.InWorldTextGO = Go("InWorldTextCanvas", root);

		GameObject affirmation = Go("Affirmation", root).At(0f, 0f, -1f).Off();
		affirmation.Add<SpriteRenderer>();
		affirmation.Add<AudioSource>();
		lr.affirmationGO = affirmation;

		GameObject fireworks = Go("WinFireworks", root).At(0f, 0f, 2f).Off();
		fireworks.Add<InWorldText>();
		lr.winFireworksGO = fireworks;

		// The playfield's tap area behind the fish: a press on it starts aiming (DragStartTrigger
		// turns the camera's pan mode off). GenerateLevel sizes and shows it per level. A 3D
		// collider, so 2D physics never meets it; the stand-in has CapsuleCollider as its 3D shape.
		GameObject drag = Go("MainDragStartTrigger", root).At(0f, 0f, 1f).Off();
		drag.Add<CapsuleCollider>();
		drag.Add<DragStartTrigger>();
		lr.mainDragStartTrigger = drag;

		lr.offLimitsLineT = Go("OffLimitsLine", root).Off().transform;
	}

	/// <summary>ColorManager's 38 materials, each a distinct placeholder named after its field.</summary>
	static void SetMaterials(ColorManager colorMG)
	{
		foreach (System.Reflection.FieldInfo f in typeof(ColorManager).GetFields()) {
			if (f.FieldType == typeof(Material)) {
				f.SetValue(colorMG, Art.mats[f.Name]);
			}
		}
	}

	static GameObject Mermaid(string name, GameObject parent)
	{
		GameObject go = Ui(name, parent);
		go.Add<Image>();
		go.Add<AnimateSprite>(a => a.sprites = Art.Sprites(name, 4));
		return go;
	}
}
