/*
 * Builds the match-game scene for the host. DefineMatchGame registers the scene's object tree and
 * subscribes a load handler. The handler hears every scene load but acts only on this scene's
 * name. It finds its objects with FindObjectOfType, so each type it looks for is taken as the
 * single one in the loaded scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
	public const string MatchGame = "match-game";

	// Every match view sits under the ContextView object (else it would join the room's context, which
	// stays loaded beneath).
	static void DefineMatchGame()
	{
		EngineHost.DefineScene(MatchGame,
			new SceneRoot("MatchGameRoot", typeof(MatchGameRoot)) { children = new[] {
				new SceneRoot("Main Camera", typeof(Camera)) { tag = "MainCamera" },
				new SceneRoot("Canvas", typeof(Canvas)) { tag = "MainCanvas", children = new[] {
					R("Grid", typeof(GridView)),
					R("HandBoosterPanel", typeof(HDHandBoosterPanelView), typeof(ToggleGroup)),
					R("Moves", typeof(PlayerMovesView)),
					R("Score", typeof(PlayerScoreView)),
					new SceneRoot("Tutorial", typeof(TutorialView)) { children = new[] { R("TutorialShroud", typeof(TutorialShroudGrid)) } },
					R("Goals", typeof(ObjectiveBasketView)),
					R("Level", typeof(HDLevelView)),
					R("BeanCounter", typeof(HDBonusRoomBeanCounter)),
					R("ObjectPool", typeof(ObjectPoolManager)),
					R("Shroud", typeof(HDShroudView)),
					R("HammerAnim", typeof(HDHummerHandBoosterView)),
					R("BrushAnim", typeof(HDBrushHandBoosterView)),
					R("BowlAnim", typeof(HDBowlHandBoosterView)),
					R("BackButton", typeof(AndroidBackButtonManagerGame)),
					R("MoveParticles", typeof(MoveParticles)),
					R("RewardCoins", typeof(RewardCoins)),
				} },
			} });
		// Removing first leaves exactly one subscription if Define runs again, and removing a
		// handler that is not attached does nothing.
		SceneManager.sceneLoaded -= OnMatchGameLoaded;
		SceneManager.sceneLoaded += OnMatchGameLoaded;
	}

	/// <summary>
	/// Shorthand for a root with the given components and no children.
	/// </summary>
	static SceneRoot R(string name, params Type[] components) { return new SceneRoot(name, components); }

	// What the scene holds besides its behaviours (set as it loads, before any Start): the world scale of
	// the camera canvas, the grid's match sounds (one per cascade step), the hand-booster item prefab and
	// the colour bomb's effect pools.
	static void OnMatchGameLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name != MatchGame) return;
		// The visible world height over the pixel height: an orthographic size of 5 on a
		// 1000-pixel screen gives 0.01, so one canvas unit spans one screen pixel.
		GameObject.FindObjectOfType<MatchGameRoot>().transform.Find("Canvas").localScale = Vector3.one * (2f * Camera.main.orthographicSize / Screen.height);

		GridView grid = GameObject.FindObjectOfType<GridView>();
		var sounds = new List<AudioSource>();
		for (int i = 0; i < 9; i++) sounds.Add(new GameObject("sfxMatch" + i, typeof(AudioSource)).GetComponent<AudioSource>());
		foreach (AudioSource s in sounds) s.transform.SetParent(grid.transform);
		grid.sfxMatches = sounds.ToArray();

		Set(GameObject.FindObjectOfType<HDHandBoosterPanelView>(), "Prefab", Resources.Load<GameObject>("prefab/hand-booster-item"));

		ObjectPoolManager pool = GameObject.FindObjectOfType<ObjectPoolManager>();
		// A new list replaces whatever the pool held. Then three pools of ten objects are added,
		// each with its prefab loaded from Resources under "prefab/" plus its tag.
		pool.pools = new List<ObjectPoolManager.Pool>();
		foreach (string tag in new[] { ObjectPoolManager.strTagPsRainbowGlow, ObjectPoolManager.strTagPsRainbowBeam, ObjectPoolManager.strTagPsRainbowHit })
			pool.pools.Add(new ObjectPoolManager.Pool { tag = tag, prefab = Resources.Load<GameObject>("prefab/" + tag), size = 10 });
	}

	/// <summary>
	/// Writes a field by name, public or not, on the object's runtime type. A name that matches no
	/// field makes GetField return null, so SetValue throws.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
