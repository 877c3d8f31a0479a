// The scenes' content, as the engine would load it from the scene files (which are not in src): for each scene the
// root behaviours that the game's code names for it, with the serialized references that the scene would have set.
// Everything else gets the engine stand-in's blank placeholders, except that (as in a scene) a reference to a type
// the scene holds one of is that one, and a field named ...Prefab holds a prefab wired from its own root.
// The start and the tests use this one table: Scenes.Register() after EngineLoop.Reset (which clears the table).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TSGUI;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	public const string First = "Boot";

	public static void Register()
	{
		Dictionary<string, Action> scenes = SceneManager.SceneContent;
		scenes[First] = () => Build(b => b.Add<ObbDownloader>());
		scenes[Constants.C_SCENE_LAUNCHSCENE] = () => Build(b =>
		{
			b.Add<SceneInitializer>();
			b.Add<GameController>();
			b.Add<SocialLoginTrigger>();
			// Two splash screens; the menu scenes load behind the second. (The menu's first screen reads the data that
			// GameController loads asynchronously; on a device the menu scenes' load outlasts it, but the engine
			// stand-in loads a scene in one frame.)
			var splashes = new List<GameObject> { new GameObject("Splash publisher"), b.Loader(Constants.C_SCENE_MAINMENU, false) };
			b.Set(b.Add<SplashScreenShower>(), "splashScreens", splashes);
		});
		scenes[Constants.C_SCENE_MAINMENU] = () => Build(b =>
		{
			b.Add<SceneInitializer>();
			foreach (string scene in new[] { "PopupScene", Constants.C_SCENE_CHARACTERRIDEINMENU, Constants.C_SCENE_LEVELSELECTION,
				Constants.C_SCENE_LEVELSELECTION_WORLD_1, Constants.C_SCENE_LEVELSELECTION_WORLD_2, Constants.C_SCENE_LEVELSELECTION_WORLD_3 })
				b.Loader(scene);
			// The daily bonus screen's seven day tiles, each with its day's text and its marks for received, today and to come.
			MultipleRewardsViewController dailyBonusScreen = b.RewardScreens(b.Add<RewardManager>());
			var days = new DailyBonusGridCell[7];
			for (int i = 0; i < days.Length; i++)
			{
				days[i] = b.Child(dailyBonusScreen.transform, "Day " + (i + 1)).AddComponent<DailyBonusGridCell>();
				foreach (string marks in new[] { "receivedInPastObjects", "receivedTodayObjects", "notReceivedObjects" })
					b.Set(days[i], marks, new[] { b.Child(days[i].transform, marks) });
				b.Set(days[i], "textDayNumbers", new[] { b.Child(days[i].transform, "textDayNumber").AddComponent<UnityEngine.UI.Text>() });
			}
			b.Set(dailyBonusScreen, "dailyBonusGridCells", days);
			b.Add<AudioListenerUtil>();
			b.Add<PlayerStatsEnablerFromGUI>();
			b.Add<PlayerStatsViewController>();
			b.Add<PackContentDisplay>();
			b.Add<PromoScreenShower>();
			b.Add<ViewControllerReferencer>();
			// The screens the menu pushes start switched off.
			SelectionViewController selection = b.Add<SelectionViewController>(false);
			// The list's pack panel, wired as the scene would (its parts lie deeper than the engine's placeholders reach).
			var packPanel = new GameObject("packPurchasePanel");
			packPanel.transform.SetParent(selection.tableView.transform, false);
			b.Set(selection.tableView, "packPurchasePanel", packPanel.AddComponent<PackPurchasePanel>());
			b.Add<LevelSelectionViewController>(false);
			b.Panels(b.Add<DailyQuestViewController>(false), "questPanels", 3);
			b.Add<TutorialViewController>(false);
			b.Add<PackPreviewViewController>(false);
			b.Add<PackContentsViewController>(false);
			b.Add<DailyChallengeViewController>(false);
			b.Add<DailyChallengePromoViewController>(false);
			StoreViewController store = b.Add<StoreViewController>(false);
			b.Get<UnityEngine.UI.Image>(store, "imagePurchasingOverlay").gameObject.SetActive(false);
			b.Set(b.Add<CrossPromoAdvertisement>(), "gameType_Android", CrossGameType.USA);
			MainMenuViewController menu = b.Add<MainMenuViewController>();
			b.Set(menu, "levelCreatorCreateViewController", b.Add<SelectWorldViewController>(false));
			b.Set(menu, "settingsViewController", b.Add<SettingsViewController>(false));
			b.Set(b.Add<TSNavigationController>(), "rootViewController", menu);
		});
		scenes["PopupScene"] = () => Build(b => b.Add<PopupController>());
		scenes[Constants.C_SCENE_CHARACTERRIDEINMENU] = () => Build(b =>
		{
			b.Add<SceneInitializer>();
			b.Add<SceneContainerObject>().gameObject.AddComponent<MainMenuBackgroundCamera>();
			b.Add<MenuCharacterRideInitialization>();
		});
		scenes[Constants.C_SCENE_LEVELSELECTION] = () => Build(b => b.Add<SceneContainerObject>().gameObject.AddComponent<WorldController>());
		foreach (string world in new[] { Constants.C_SCENE_LEVELSELECTION_WORLD_1, Constants.C_SCENE_LEVELSELECTION_WORLD_2, Constants.C_SCENE_LEVELSELECTION_WORLD_3 })
			scenes[world] = () => Build(b => b.Add<SceneContainerObject>());
		scenes[LoadSceneLoader.LoadingSceneName] = () => Build(b => b.Add<LoadSceneLoader>());
		foreach (string race in new[] { Constants.C_SCENE_GAMETEST, Constants.C_SCENE_GAMEENDLESS, Constants.C_SCENE_GAMEUSERCREATED, Constants.C_SCENE_EDITOR })
			scenes[race] = () => Build(b =>
			{
				b.Add<SceneInitializer>();
				b.Set(b.Add<IngameBackgroundLoader>(), "LoadSceneMode", LoadSceneMode.Additive);
				b.Add<EffectsgroupLoader>();
				b.Add<TimeStepChangerScript>();
				b.RewardScreens(b.Add<RewardManager>());
				b.Add<AudioListenerUtil>();
				b.Add<BackgroundCamera>();
				b.Add<TrackManager>();
				b.Add<LevelManager>();
				if (race == Constants.C_SCENE_EDITOR)
				{
					b.Add<LevelEditorBounds>();
					b.Add<LevelEditorCamera>();
					b.Add<Manipulator>();
				}
				b.Panels(b.Add<DailyQuestViewController>(false), "questPanels", 3);
				// The post-race offer's three gifts, one per tier.
				System.Collections.IList gifts = b.Panels(b.Add<ResultsSpecialOfferViewController>(false), "giftPanels", 3);
				for (int i = 0; i < gifts.Count; i++) ((GiftPanel)gifts[i]).GiftTierType = (SpecialOfferTier)(i + 1);
				GameHUDViewController hud = b.Add<GameHUDViewController>();
				// The one super prize screen, which the HUD and the game-over screen push; its chest holds superprize_reward's gold and shield.
				var superPrize = b.Get<SuperPrizeViewController>(hud, "superPrizeView");
				b.Panels(b.ChestRewards(superPrize), "chestRewards", 2);
				b.Set(b.Get<GameOverNoLivesViewController>(hud, "gameOverViewController"), "superPrizeView", superPrize);
				b.Set(b.Add<TSNavigationController>(), "rootViewController", hud);
				// The powerup screen's tiles, one per powerup the race applies at its start.
				Transform tiles = b.Get<PowerupViewController>(hud, "powerupViewController").transform;
				foreach (PowerupType powerup in new[] { PowerupType.Shield, PowerupType.CoinDoubler, PowerupType.SuperHero })
				{
					var tile = new GameObject(powerup + " tile");
					tile.transform.SetParent(tiles, false);
					b.Set(tile.AddComponent<PowerupContainer>(), "powerupType", powerup);
				}
			});
	}

	// The device's expansion file, which the store installs with the app; ObbDownloader waits for it.
	public static void InstallExpansionFile()
	{
		string file = Path.Combine(GooglePlayDownloader.GetExpansionFilePath(), GooglePlayDownloader.MainObbFileName);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		if (!File.Exists(file)) File.WriteAllBytes(file, new byte[1]);
	}

	static void Build(Action<Builder> content)
	{
		var builder = new Builder();
		content(builder);
		builder.Link();
		foreach (GameObject root in builder.shown) root.SetActive(true);
	}

	// A scene's objects are made switched off and wired, then switched on together, as a loading scene wakes them.
	sealed class Builder
	{
		internal readonly List<GameObject> shown = new List<GameObject>();
		readonly List<GameObject> roots = new List<GameObject>();
		readonly Dictionary<Type, Component> single = new Dictionary<Type, Component>();

		public T Add<T>(bool active = true) where T : Component
		{
			var root = new GameObject(typeof(T).Name);
			root.SetActive(false);
			roots.Add(root);
			if (active) shown.Add(root);
			T component = root.AddComponent<T>();
			if (!(component is TSNavigationController || component is SceneLoader)) single.TryAdd(typeof(T), component);
			return component;
		}

		public GameObject Loader(string scene, bool active = true)
		{
			var loader = Add<SceneLoader>(active);
			loader.name = "SceneLoader " + scene;
			Set(loader, "Scene", scene);
			Set(loader, "LoadSceneMode", LoadSceneMode.Additive);
			return loader.gameObject;
		}

		// A list of [Serializable] panels, each of whose object fields holds a blank object under the owner.
		public System.Collections.IList Panels(Component owner, string name, int count)
		{
			FieldInfo list = Field(owner.GetType(), name);
			Type type = list.FieldType.GetGenericArguments()[0];
			for (int i = 0; i < count; i++)
			{
				object panel = Activator.CreateInstance(type);
				foreach (FieldInfo field in type.GetFields())
				{
					if (field.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(field.FieldType)) continue;
					var child = new GameObject(field.Name);
					child.transform.SetParent(owner.transform, false);
					field.SetValue(panel, field.FieldType == typeof(GameObject) ? child : child.AddComponent(field.FieldType));
				}
				((System.Collections.IList)list.GetValue(owner)).Add(panel);
			}
			return (System.Collections.IList)list.GetValue(owner);
		}

		// The reward screens' containers, each with a panel per reward of the largest reward list the data sheet gives it:
		// the rewards screen's is day 7's daily bonus (gold, diamonds, xp and the next ride), a grand prize chest's two.
		// Returns the rewards screen.
		public MultipleRewardsViewController RewardScreens(RewardManager rewards)
		{
			var rewardsScreen = Get<MultipleRewardsViewController>(rewards, "rewardsScreen");
			Panels(Get<ChestRewardsContainer>(rewardsScreen, "rewardsContainer"), "chestRewards", 4);
			Panels(ChestRewards(Get<SimpleChestRewardViewController>(rewards, "chestRewardScreen")), "chestRewards", 2);
			return rewardsScreen;
		}

		public ChestRewardsContainer ChestRewards(Component chestScreen) => Get<ChestRewardsContainer>(Get<ChestRewardView>(chestScreen, "chestRewardView"), "rewardsContainer");

		// A blank object under the parent, as the scene's hierarchy holds it.
		public GameObject Child(Transform parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent, false);
			return child;
		}

		public T Get<T>(Component target, string name) => (T)Field(target.GetType(), name).GetValue(target);

		// Sets a serialized field as the scene would have; the blank placeholder made for it goes.
		public void Set(Component target, string name, object value)
		{
			FieldInfo field = Field(target.GetType(), name);
			object old = field.GetValue(target);
			GameObject placeholder = old is Component c ? c.gameObject : old as GameObject;
			if (placeholder != null && placeholder.transform.parent == target.transform) UnityEngine.Object.DestroyImmediate(placeholder);
			field.SetValue(target, value);
		}

		// Placeholders that stand for the scene's one object of their type become references to it; placeholder
		// prefabs become prefabs wired from their own root (a prefab references no scene object); the other
		// placeholder screens start switched off, until they are pushed.
		public void Link()
		{
			var prefabs = new HashSet<GameObject>();
			for (int i = 0; i < roots.Count; i++)
			{
				foreach (Component component in roots[i].GetComponentsInChildren<Component>(true))
				{
					if (component == null || component is Transform) continue;
					for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
						foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !typeof(Component).IsAssignableFrom(field.FieldType)) continue;
							Component value = field.GetValue(component) as Component;
							if (value == null || value.transform.parent != component.transform || value.name != field.Name) continue;
							if (!prefabs.Contains(roots[i]) && single.TryGetValue(field.FieldType, out Component one) && one != component)
								Set(component, field.Name, one);
							else if (field.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
							{
								var prefab = new GameObject(field.Name);
								prefab.SetActive(false);
								roots.Add(prefab);
								prefabs.Add(prefab);
								Set(component, field.Name, prefab.AddComponent(field.FieldType));
							}
							else if (value is TSViewController) value.gameObject.SetActive(false);
						}
				}
			}
		}

		static FieldInfo Field(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null) return field;
			}
			return null;
		}
	}
}
