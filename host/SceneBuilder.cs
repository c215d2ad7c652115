using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds what the Unity scene and its prefabs hold, with blank placeholder art: each empty
/// inspector field of a component gets a child object named after the field, carrying the
/// components that the code looks up on it; clips are named placeholders with a length.
/// </summary>
public class SceneBuilder
{
	private static readonly string[] SCENES = { "1.SceneMenu", "2.SceneGame", "3.SceneGamePause", "4.SceneGameOver",
		"5.SceneSelectLevel", "6.SceneAbout", "7.SceneInstruction", "8.SceneLevel", "9.SceneLuckyWheel" };

	private readonly GameObject _goRoot = new GameObject("Scene");
	private readonly GameObject _goPrefabs = new GameObject("Prefabs");
	private GameObject _goButtonTarget;
	private readonly HashSet<object> _filled = new HashSet<object>();

	/// <summary>Builds the scene inactive, fills it, then activates it as a scene load does.</summary>
	public AppController Build()
	{
		_goRoot.SetActive(false);
		_goPrefabs.SetActive(false);
		GameObject goApp = Child(_goRoot, "AppController");
		_goButtonTarget = goApp;
		AppController app = goApp.AddComponent<AppController>();
		ScenesController scenes = goApp.AddComponent<ScenesController>();
		goApp.AddComponent<MusicController>();
		goApp.AddComponent<ButtonController>();
		// The music source loops, as set in the scene.
		goApp.AddComponent<AudioSource>().loop = true;
		Child(_goRoot, "LeanTouch").AddComponent<Lean.Touch.LeanTouch>();

		GameObject goRig = Child(_goRoot, "Cameras");
		goRig.AddComponent<CameraController>();
		GameObject goCamera = Child(goRig, "Main Camera");
		goCamera.tag = "MainCamera";
		goCamera.transform.localPosition = new Vector3(0, 0, -10);
		Camera camera = goCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 6.4f;

		scenes._scenes = new ApplicationScenes();
		FieldInfo[] sceneFields = typeof(ApplicationScenes).GetFields();
		for (int i = 0; i < SCENES.Length; i++)
		{
			// The scenes wait inactive until the ScenesController shows them.
			GameObject goScene = Child(_goRoot, SCENES[i]);
			goScene.SetActive(false);
			goScene.transform.position = new Vector3(SCENES[i].Contains("SelectLevel") ? -14 : SCENES[i].Contains("About") || SCENES[i].Contains("Instruction") ? 14 : 0, 0, 0);
			Type type = Type.GetType(SCENES[i].Substring(2) + ", Game");
			Clips(goScene.AddComponent<Animation>(), SCENES[i]);
			goScene.AddComponent<AudioSource>();
			goScene.AddComponent(type);
			if (type == typeof(SceneLevel))
			{
				goScene.AddComponent<QuickViewController>();
			}
			sceneFields.First(f => f.Name == "_go" + SCENES[i].Substring(2)).SetValue(scenes._scenes, goScene);
		}
		foreach (MonoBehaviour behaviour in _goRoot.GetComponentsInChildren<MonoBehaviour>(true))
		{
			Fill(behaviour, behaviour.gameObject);
		}
		SetScenes(scenes._scenes);
		Arrange();
		_goRoot.SetActive(true);
		return app;
	}

	/// <summary>
	/// Puts the parts of a window inside it, and hides the windows that the code opens, as the
	/// scene holds them.
	/// </summary>
	private void Arrange()
	{
		GameObject[] all = _goRoot.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
		var parts = all.Select(go => (go, window: all.FirstOrDefault(o => o.transform.parent == go.transform.parent
			&& WINDOWS.TryGetValue(o.name, out string[] names) && names.Any(go.name.EndsWith)))).ToList();
		foreach (var (go, window) in parts.Where(p => p.window != null))
		{
			go.transform.parent = window.transform;
		}
		foreach (GameObject go in all.Where(o => HIDDEN.Contains(o.name)))
		{
			go.SetActive(false);
		}
		// The reward windows open by scaling up from nothing.
		foreach (GameObject go in all.Where(o => o.name == "_goWinWindow"))
		{
			go.transform.localScale = Vector3.zero;
		}
	}

	private static readonly Dictionary<string, string[]> WINDOWS = new Dictionary<string, string[]>
	{
		{ "_goQuitWindow", new[] { "_goBtnQuitYes", "_goBtnQuitNo", "_goQuitLabel" } },
		{ "_goConfirmWindow", new[] { "_goBtnConfirmYes", "_goBtnConfirmNo", "_goConfirmLabel" } },
		{ "_goWinWindow", new[] { "_goTopLabel", "_goCount", "_goBooster", "_goDesc" } },
		{ "_goStoreWindow", new[] { "_goStoreBtn", "_goStoreRateWindow", "_goStoreThanksWindow" } },
		{ "_goStoreRateWindow", new[] { "_goStoreHeader", "_goStoreText", "._goStoreStars", "._goStoreStarsRated" } },
		{ "_goStoreThanksWindow", new[] { "_goStoreThanks" } },
	};

	private static readonly string[] HIDDEN = { "_goQuitWindow", "_goQuitMask", "_goConfirmWindow", "_goStoreWindow" };

	/// <summary>Each scene's own place and the scene that back leads to (in a game, where it differs).</summary>
	private static void SetScenes(ApplicationScenes scenes)
	{
		Set(scenes._goSceneMenu, eScenes._eSceneMenu, eScenes._eSceneMenu);
		Set(scenes._goSceneSelectLevel, eScenes._eSceneSelectLevel, eScenes._eSceneMenu);
		Set(scenes._goSceneGame, eScenes._eSceneGame, eScenes._eSceneGamePause);
		Set(scenes._goSceneGamePause, eScenes._eSceneGamePause, eScenes._eSceneGame);
		Set(scenes._goSceneGameOver, eScenes._eSceneGameOver, eScenes._eSceneSelectLevel);
		Set(scenes._goSceneInstruction, eScenes._eSceneInstruction, eScenes._eSceneMenu, eScenes._eSceneGamePause);
		Set(scenes._goSceneAbout, eScenes._eSceneAbout, eScenes._eSceneMenu, eScenes._eSceneGamePause);
		Set(scenes._goSceneLevel, eScenes._eSceneLevel, eScenes._eSceneSelectLevel);
		Set(scenes._goSceneLuckyWheel, eScenes._eSceneLuckyWheel, eScenes._eSceneMenu);
	}

	private static void Set(GameObject goScene, eScenes self, eScenes parent, eScenes parentInGame = eScenes._eSceneEmpty)
	{
		Scene scene = goScene.GetComponent<Scene>();
		scene._eScene = self;
		scene._eParentScene = parent;
		scene._eParentSceneInGame = parentInGame;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>Fills the empty inspector fields of a component or of its holder objects.</summary>
	private void Fill(object holder, GameObject owner)
	{
		// Only the game's own components have inspector fields to fill; the stand-ins' are set here.
		if (holder == null || !_filled.Add(holder) || (holder is Component && holder.GetType().Assembly != typeof(Game).Assembly))
		{
			return;
		}
		foreach (FieldInfo field in holder.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			object value = field.GetValue(holder);
			if (type == typeof(GameObject))
			{
				if (value as GameObject == null)
				{
					// The wheel's _goLuckyWheel is its scene object, as the scene links it.
					field.SetValue(holder, field.Name == "_goLuckyWheel" ? _goRoot.GetComponentInChildren<SceneLuckyWheel>(true).gameObject : Make(owner, field.Name));
				}
			}
			else if (type == typeof(AnimationClip))
			{
				if (value as AnimationClip == null)
				{
					// Played by name on the object's own Animation too.
					AnimationClip clip = Clip(field.Name);
					owner.GetComponent<Animation>()?.AddClip(clip, clip.name);
					field.SetValue(holder, clip);
				}
			}
			else if (type == typeof(AudioClip))
			{
				if (value as AudioClip == null)
				{
					field.SetValue(holder, new AudioClip { name = field.Name, length = 0.5f });
				}
			}
			else if (type == typeof(AudioClip[]))
			{
				if (value == null || ((AudioClip[])value).Length == 0)
				{
					field.SetValue(holder, new[] { new AudioClip { name = field.Name, length = 0.5f } });
				}
			}
			else if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform))
			{
				if (value as UnityEngine.Object == null)
				{
					// A reference to one of the scene's own controllers points at it; any other
					// component gets an object of its own.
					Component component = _goRoot.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
					if (component == null)
					{
						GameObject go = Make(owner, field.Name);
						component = go.GetComponent(type) ?? go.AddComponent(type);
					}
					field.SetValue(holder, component);
				}
			}
			else if (type == typeof(GameObject[]))
			{
				if (value == null)
				{
					// Level buttons are made by the level select screen; the rate window's five stars
					// are named by their count ("4._goStoreStars" rates four).
					field.SetValue(holder, field.Name == "_goBtnLevels" ? new GameObject[TmpData._iTotalLevels]
						: Enumerable.Range(1, 5).Select(i => Make(owner, i + "." + field.Name)).ToArray());
				}
			}
			else if (type == typeof(List<AnimationCurve>))
			{
				if (value == null || ((List<AnimationCurve>)value).Count == 0)
				{
					field.SetValue(holder, Enumerable.Range(0, 8).Select(i => AnimationCurve.EaseInOut(0, 0, 1, 1)).ToList());
				}
			}
			else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(type)
				&& !typeof(IEnumerable).IsAssignableFrom(type) && !type.Name.EndsWith("Config"))
			{
				if (value == null)
				{
					value = Activator.CreateInstance(type);
					field.SetValue(holder, value);
				}
				Fill(value, owner);
			}
		}
	}

	private static AnimationClip Clip(string name)
	{
		return new AnimationClip { name = name, length = 0.5f };
	}

	/// <summary>
	/// An object for the field of that name: a prefab (kept under an inactive root, as an asset is
	/// outside the scene) or a child of the owner, with the components its name calls for.
	/// </summary>
	private GameObject Make(GameObject owner, string name)
	{
		bool prefab = name.Contains("Pref");
		GameObject go = Child(prefab ? _goPrefabs : owner, name);
		Clips(go.AddComponent<Animation>(), name);
		go.AddComponent<AudioSource>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<tk2dSprite>();
		foreach (Type type in ComponentsFor(name))
		{
			if (go.GetComponent(type) == null)
			{
				go.AddComponent(type);
			}
		}
		if (name == "_goPrefBombs")
		{
			Child(go, "Bomb").AddComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "animation";
		}
		tk2dUIItem item = go.GetComponent<tk2dUIItem>();
		if (item != null)
		{
			item.sendMessageTarget = _goButtonTarget;
		}
		foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
		{
			Fill(behaviour, go);
		}
		return go;
	}

	/// <summary>
	/// A default clip named after the object, and the clips that the code plays by name.
	/// </summary>
	private static void Clips(Animation animation, string name)
	{
		animation.clip = Clip(name);
		animation.AddClip(animation.clip, name);
		foreach (string clip in PLAYED)
		{
			AnimationClip placeholder = Clip(clip);
			placeholder.scale = clip.EndsWith("ScaleUp") ? Vector3.one : clip.EndsWith("ScaleDown") ? Vector3.zero : (Vector3?)null;
			animation.AddClip(placeholder, clip);
		}
	}

	private static readonly string[] PLAYED = { "gameShow", "gameHide", "chestScaleUP", "chestScaleDOWN", "showFairy",
		"hideFairy", "showScaleUp", "hideScaleDown", "rateScaleUp", "quitMoveUp", "quitMoveDown", "windowShow", "windowHide",
		"classic", "around", "cross", "vertical", "horizontal", "cross_classic", "cross_cross", "spectrum", "downfall" };

	/// <summary>The components that the code looks up on an object of that field name.</summary>
	private static IEnumerable<Type> ComponentsFor(string name)
	{
		if (NAMED.TryGetValue(name, out Type[] types))
		{
			return types;
		}
		if (TEXT.Any(name.Contains))
		{
			return new[] { typeof(TMPro.TextMeshPro) };
		}
		if ((name.StartsWith("_goBtn") && !name.EndsWith("Glow") && !name.EndsWith("PS")) || name.EndsWith("Btn") || name.EndsWith("._goStoreStars"))
		{
			return new[] { typeof(ButtonFuncion), typeof(tk2dUIItem) };
		}
		if (name.StartsWith("_goUnv"))
		{
			return new[] { typeof(UniversalAVComponents) };
		}
		if (name.StartsWith("_goPs") || name.Contains("Particles") || name.EndsWith("PS"))
		{
			return new[] { typeof(ParticleSystem) };
		}
		return Type.EmptyTypes;
	}

	private static readonly string[] TEXT = { "Label", "Fnt", "Txt", "Text", "Title", "Desc", "Count", "Goals",
		"Excellent", "NicelyDone", "Perfect", "NoMoreMoves", "MagicMoment", "Header", "Thanks" };

	private static readonly Dictionary<string, Type[]> NAMED = new Dictionary<string, Type[]>
	{
		{ "_goWinWindow", new[] { typeof(tk2dUIItem) } },
		{ "_goGame", new[] { typeof(Game), typeof(HintController) } },
		{ "_goWindowGoal", new[] { typeof(WindowGoalController), typeof(tk2dUIItem), typeof(BoxCollider) } },
		{ "_goWindowRules", new[] { typeof(WindowTutorialController), typeof(tk2dUIItem), typeof(BoxCollider) } },
		{ "_goPrefGameObj", new[] { typeof(Jewel), typeof(BoxCollider) } },
		{ "_goPrefGameExplosion", new[] { typeof(JewelExplosion) } },
		{ "_goPrefTileObj", new[] { typeof(Block) } },
		{ "_goPrefEscapeGenerator", new[] { typeof(EscapeGenerator) } },
		{ "_goPrefRandomScarab", new[] { typeof(RandomScarab) } },
		{ "_goPrefSwapEffect", new[] { typeof(ParticleSystem) } },
		{ "_goPrefTile", new[] { typeof(QuickViewTile) } },
		{ "_goBtnLevelPrefab", new[] { typeof(ButtonLevel), typeof(ButtonFuncion), typeof(tk2dUIItem) } },
		{ "_goScore", new[] { typeof(TMPro.TextMeshPro) } },
		{ "particles", new[] { typeof(ParticleSystem) } },
		{ "_goLeftArrowPrefab", new[] { typeof(ButtonFuncion), typeof(tk2dUIItem) } },
		{ "_goRightArrowPrefab", new[] { typeof(ButtonFuncion), typeof(tk2dUIItem) } },
		{ "_goSetPrefab", new[] { typeof(ButtonFuncion), typeof(tk2dUIItem) } },
		{ "_goContent", new[] { typeof(UniversalAVComponents) } },
		{ "_goSets", new[] { typeof(UniversalAVComponents) } },
		{ "_goWindow", new[] { typeof(UniversalAVComponents) } },
		{ "_goLight", new[] { typeof(ParticleSystem) } },
		{ "_goLogo", new[] { typeof(ParticleSystem) } },
		{ "_goSparks", new[] { typeof(ParticleSystem) } },
		{ "_goWindowSprite", new[] { typeof(tk2dSlicedSprite) } },
		{ "_goRulesTitle", new[] { typeof(EasyFontTextMesh) } },
		{ "_goRulesTxt", new[] { typeof(EasyFontTextMesh) } },
		{ "_goSprStar1Clipped", new[] { typeof(tk2dClippedSprite) } },
		{ "_goSprStar2Clipped", new[] { typeof(tk2dClippedSprite) } },
		{ "_goSprStar3Clipped", new[] { typeof(tk2dClippedSprite) } },
		{ "_goWheel", new[] { typeof(LuckyWheelController) } },
		{ "_goBag", new[] { typeof(Spine.Unity.SkeletonAnimation) } },
		{ "_goFireballContainer", new[] { typeof(FireballController) } },
		{ "_goMessageContainer", new[] { typeof(MessageController) } },
		{ "_goReshuffleContainer", new[] { typeof(ReshuffleController) } },
	};
}
