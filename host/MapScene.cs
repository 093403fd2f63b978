// Part of the start (host/). Stands in for the game's "Map" scene:
// one level point per level of Levels, placed left to right, a bonus level, two characters and the
// dialogue canvas. GameSceneManager loads it with SceneManager.LoadScene("Map", Additive).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Make;

static class MapScene
{
	/// <summary>The map lies at camera height 11 (MapCamera keeps y = 11), on the z = 0 plane.</summary>
	const float MapY = 11f;
	const float Spacing = 1.5f;

	public static void Build()
	{
		GameObject root = Go("MapScene");
		root.Add<MapSceneStatus>();
		Go("EventSystem", root).Add<EventSystem>();

		GameObject managers = Go("MapManagers", root, "MapManagers");
		MapReferencesManager mr = managers.Add<MapReferencesManager>();
		mr.mapPathMG = managers.Add<MapPathManager>();
		mr.mapDialogueMG = managers.Add<MapDialogueManager>();
		mr.continuousTransform = managers.Add<ContinuousTransform>();

		// A tap anywhere on the dialogue canvas shows the next line.
		GameObject dialogue = Ui("DialogueCanvas", root).Off();
		dialogue.Add<Button>();
		dialogue.Add<OnClickCall>(c => c.Set(mr.mapDialogueMG, "ShowNextSpeech"));
		Ui("MainCharacter", dialogue).Add<Image>();
		Label("MainText", Ui("TextPanel", dialogue));
		mr.DialogueCanvasT = dialogue.transform;

		mr.MapCanvasT = Ui("MapCanvas", root).transform;

		Levels.InitializeLevels();
		int count = Levels.levels.Length - 1;
		float lastX = (count - 1) * Spacing;

		GameObject camGO = Go("MapCamera", root, "MainCamera").At(0f, MapY, -10f);
		camGO.Add<Camera>(c => c.fieldOfView = 60f);
		camGO.Add<Rigidbody>(rb => rb.useGravity = false);
		mr.mapCamera = camGO.Add<MapCamera>(m => m.cameraBounds = new Bounds(new Vector3(lastX / 2f, MapY, -10f), new Vector3(lastX, 2f, 2f)));

		// Child k of OnPathObjects is level k + 1.
		GameObject onPath = Go("OnPathObjects", root);
		mr.OnPathObjectsT = onPath.transform;
		MapPathPoint[] points = new MapPathPoint[count + 1];
		for (int level = 1; level <= count; level++) {
			GameObject point = Go("LevelPoint" + level, onPath).At((level - 1) * Spacing, MapY + (level % 2 == 0 ? 1f : -1f));
			point.Add<CapsuleCollider>();
			// OnPathLevel before MapPathPoint, so its Start makes the label before MapPathPoint.Start
			// shows or hides it.
			point.Add<OnPathLevel>();
			points[level] = point.Add<MapPathPoint>();
		}
		// Level 4, the first after the bonus level that frees the Puffer, opens the Puffer's first
		// upgrade once completed (OnPathLevel reads a SpecialLevel on its own point).
		points[Mathf.Min(4, count)].gameObject.Add<SpecialLevel>(s => { s.superIndexToUnlock = 0; s.superLevelToUnlock = 1; });

		// Off the path: the welcome character, the bonus level (unlocked by level 3) and a second
		// character (unlocked by level 6).
		GameObject offPath = Go("OffPathObjects", root);
		mr.OffPathObjectsT = offPath.transform;
		Character("WelcomeNPC", offPath, "WelcomeDC").At(-1.5f, MapY + 3f);
		GameObject special = Go("MapButtonLevelSpecial", offPath).At(PointX(3), MapY + 3f);
		special.Add<CapsuleCollider>();
		special.Add<MapPathPoint>();
		OffPathLevel specialLevel = special.Add<OffPathLevel>(o => o.specialLevelGO = Prefabs.specialLevel);
		OffPathNPC goodJob = Character("GoodJobNPC", offPath, "GoodJobDC").At(PointX(6), MapY - 3f).GetComponent<OffPathNPC>();
		points[Mathf.Min(3, count)].siblingOffPathLevel = specialLevel;
		points[Mathf.Min(6, count)].siblingOffPathNPC = goodJob;

		mr.PathT = Go("Path", root).transform;
	}

	static float PointX(int level)
	{
		return (level - 1) * Spacing;
	}

	/// <summary>A character on the map: child 0 is its picture, hidden once its talk is done.</summary>
	static GameObject Character(string name, GameObject parent, string dialog)
	{
		GameObject go = Go(name, parent);
		Go("NPCImage", go).Add<SpriteRenderer>(s => s.sprite = Art.npcSprite);
		go.Add<CapsuleCollider>();
		go.Add<MapPathPoint>();
		go.Add<OffPathNPC>(n => n.dialogToShow = dialog);
		return go;
	}
}
