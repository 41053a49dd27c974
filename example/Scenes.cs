// The host's part of the game: the seven scenes, built as the engine would load them from its
// scene files, with the objects each controller's fields, lookups and prefabs need.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes {
	public static void Register(){
		// Each name is paired with the builder that makes that scene's objects; Main calls this
		// before the first LoadScene.
		Host.RegisterScene("SplashScreen", SplashScreen);
		Host.RegisterScene("Main Menu", MainMenu);
		Host.RegisterScene("Map", Map);
		Host.RegisterScene("Game", Game);
		Host.RegisterScene("ChallengesScene", Challenges);
		Host.RegisterScene("InventoryScene", Inventory);
		Host.RegisterScene("SettingsScene", Settings);
	}

	static void SplashScreen(){
		new GameObject("SplashScreenSceneController").AddComponent<SplashScreenSceneController>();
		// KongregateAPI is created only if none is found, so returning to the splash screen does
		// not add a second one; the tracker is kept across scene loads.
		if(GameObject.Find("KongregateAPI")==null){
			new GameObject("KongregateAPI").AddComponent<KongregateHelper>();
			GameObject tracker = new GameObject("GA_System Tracker");
			tracker.AddComponent<AudioSource>();
			UnityEngine.Object.DontDestroyOnLoad(tracker);
		}
	}

	static void MainMenu(){
		Fill(new GameObject("MainMenuSceneController").AddComponent<MainMenuSceneController>());
	}

	static void Map(){
		MapSceneController map = new GameObject("MapSceneController").AddComponent<MapSceneController>();
		map.TraitIcon = TraitIconPrefab();
		// The selector count comes from GameParameters, so DictionaryManager must have that table
		// before Map is built.
		map.PlayerSelectors = new GameObject[DictionaryManager.Instance.Get("GameParameters")["data"]["num_players_to_generate_per_life"].AsInt];
		for(int i=0; i<map.PlayerSelectors.Length; i++){
			PlayerSelector selector = Add<PlayerSelector>(null, "PlayerSelector" + (i + 1));
			selector.gameObject.AddComponent<Animator>();
			// Selectors sit 1.5 apart from -1.5: i = 0, 1, 2 give x = -1.5, 0, 1.5.
			selector.transform.position = new Vector3(-1.5f + 1.5f * i, 0.3f);
			map.PlayerSelectors[i] = selector.gameObject;
		}
		map.tooltip = Add<Tooltip>(null, "Tooltip");
		map.tooltip.gameObject.SetActive(false);
		map.panelCashController = Add<PanelCashController>(null, "PanelCash");
		map.PanelTokens = new GameObject("PanelTokens");
		map.gridTokens = Add<UIGrid>(map.PanelTokens, "GridTokens");
		// Fill runs after the fields set above, which it skips because they are not null; the
		// fields it creates go under PanelTokens, not the controller.
		Fill(map, map.PanelTokens);
		// Fill created these buttons, so it must run first, or these lines would dereference null.
		map.ButtonUseToken.gameObject.SetActive(false);
		map.ButtonPurchaseTrait.gameObject.SetActive(false);
		map.PanelTokens.SetActive(false);
	}

	static void Game(){
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		// The shark is a child of the camera, so its local scale of 20 gives a world scale of 20 ×
		// 0.01 = 0.2.
		camera.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		new GameObject("LayerWaves").transform.position = new Vector3(0f, 0.8f);
		new GameObject("LayerSeafill").transform.position = new Vector3(0f, -0.3f);

		GameSceneController game = new GameObject("GameSceneController").AddComponent<GameSceneController>();
		game.genericObject = Host.Prefab("GenericObject");
		game.genericObject.transform.localScale = new Vector3(20f, 20f, 1f);
		game.genericObject.AddComponent<SpriteRenderer>();
		game.genericObject.AddComponent<BoxCollider2D>();
		game.genericObject.AddComponent<AudioSource>();
		game.genericObject.AddComponent<GenericObject>();
		game.particleSystems = new GameObject[0];
		game.traitIconPrefab = TraitIconPrefab();
		game.divineHaloPrefab = Host.Prefab("DivineHalo");
		game.challengeGoalPanel = Add<ChallengeGoalPanelController>(game.gameObject, "ChallengeGoalPanel");
		game.player = Shark(new GameObject("Shark"), camera, game.genericObject);
		game.player.Controller = game;
		// The prefab gets no parent but shares the same genericObject prefab as the live shark.
		game.player.SharkPrefab = Shark(Host.Prefab("Shark"), null, game.genericObject);
		game.PanelResult = new GameObject("PanelResult");
		game.LabelResultDistance = Add<UILabel>(game.PanelResult, "LabelResultDistance");
		game.LabelResultBestDistance = Add<UILabel>(game.PanelResult, "LabelResultBestDistance");
		game.PanelNewBest = new GameObject("PanelNewBest");
		game.LabelNewBestDistance = Add<UILabel>(game.PanelNewBest, "LabelNewBestDistance");
		game.tutorial = new GameObject("tutorial");
		game.gridTraitExplanation = Add<UIGrid>(game.tutorial, "gridTraitExplanation");
		game.hungerBar = Add<EnergyBar>(game.gameObject, "HungerBar").gameObject;
		game.transitionGameOver = Add<EMTransition>(game.gameObject, "TransitionGameOver").gameObject;
		// Fill must run before the loop below, which reads PanelPause, DarkOverlay and help,
		// fields that only Fill sets.
		Fill(game);
		foreach(GameObject hidden in new GameObject[]{ game.challengeGoalPanel.gameObject, game.PanelResult, game.PanelNewBest, game.PanelPause, game.DarkOverlay, game.help, game.transitionGameOver }){
			hidden.SetActive(false);
		}
	}

	// The shark, or its prefab: a camera child with the colliders its class's "bounding" names.
	static Shark Shark(GameObject go, GameObject parent, GameObject genericObject){
		// The live shark is parented to the camera; the prefab passes null and stays at the root.
		if(parent!=null){
			go.transform.parent = parent.transform;
		}
		go.transform.localScale = new Vector3(20f, 20f, 1f);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Animator>();
		go.AddComponent<Rigidbody2D>().gravityScale = 0f;
		Shark shark = go.AddComponent<Shark>();
		shark.genericObjectPrefab = genericObject;
		foreach(string part in new string[]{ "Mouth", "Body", "Suction" }){
			// Each part becomes a child with its own SharkCollider, and its tag is the lower-cased
			// name: "Mouth" gives "mouth".
			SharkCollider collider = Add<SharkCollider>(go, part);
			collider.parent = shark;
			collider.tagName = part.ToLower();
		}
		// Find relies on the "Suction" child made in the loop above.
		shark.suctionCollider = go.transform.Find("Suction").gameObject.AddComponent<CircleCollider2D>();
		return shark;
	}

	static GameObject TraitIconPrefab(){
		// Each call builds a separate prefab, so Map and Game do not share one.
		GameObject prefab = Host.Prefab("TraitIcon");
		prefab.AddComponent<SpriteRenderer>();
		prefab.AddComponent<Animator>();
		TraitSelector selector = prefab.AddComponent<TraitSelector>();
		selector.iconRenderer = Add<SpriteRenderer>(prefab, "Icon");
		selector.labelQuantity = Add<UILabel>(prefab, "LabelQuantity");
		selector.labelQuantity.gameObject.SetActive(false);
		return prefab;
	}

	static void Challenges(){
		ChallengesSceneController challenges = new GameObject("ChallengesSceneController").AddComponent<ChallengesSceneController>();
		challenges.panelControllerPrefab = Host.Prefab("ChallengePanel").AddComponent<ChallengePanelController>();
		// Only the number panel prefab is filled; the challenge panel prefab keeps its fields
		// unset.
		challenges.challengeNumberPanelPrefab = Fill(Host.Prefab("ChallengeNumberPanel").AddComponent<ChallengeNumberPanelController>());
		challenges.infoPanel = Add<ChallengePanelController>(null, "InfoPanel");
		challenges.infoPanel.gameObject.SetActive(false);
		Fill(challenges);
	}

	static void Inventory(){
		InventorySceneController inventory = new GameObject("InventorySceneController").AddComponent<InventorySceneController>();
		PropertyIconSelector icon = Fill(Host.Prefab("PropertyIcon").AddComponent<PropertyIconSelector>());
		icon.gameObject.AddComponent<UI2DSprite>();
		// xMark exists only because Fill created it one line up.
		icon.xMark.SetActive(false);
		inventory.iconPrefab = icon.gameObject;
		inventory.UIButtonPrefab = Host.Prefab("UIButton");
		inventory.panelSharkController = Add<PanelSharkController>(null, "PanelShark");
		inventory.panelSharkController.sharkAbilitySelectorPrefab = Host.Prefab("SharkAbilitySelector").AddComponent<SharkAbilitySelector>();
		inventory.grid = Add<UIGrid>(null, "Grid");
		inventory.labelCash = Add<UILabel>(null, "LabelCash");
		inventory.labelPremiumCash = Add<UILabel>(null, "LabelPremiumCash");
		inventory.EvolutionProgressLabel = Add<UILabel>(null, "EvolutionProgressLabel");
		inventory.EvolutionTypeLabels = new UILabel[0];
		foreach(string type in new string[]{ "normal", "resistance", "perks", "tokens" }){
			// The tab name capitalises the type: "perks" gives "TabPerks".
			EvolutionTabSelector tab = Add<EvolutionTabSelector>(null, "Tab" + char.ToUpper(type[0]) + type.Substring(1));
			tab.evolutionType = type;
			tab.Controller = inventory;
			// Only the perks tab is kept on the controller; the others are reached through their
			// own Controller field.
			if(type=="perks"){
				inventory.TabPerks = tab.gameObject;
			}
		}
		inventory.PanelEvolutionInfo = new GameObject("PanelEvolutionInfo");
		// Fields still unset get their new objects under PanelEvolutionInfo.
		Fill(inventory, inventory.PanelEvolutionInfo);
	}

	static void Settings(){
		Fill(new GameObject("SettingsSceneController").AddComponent<SettingsSceneController>());
	}

	static T Add<T>(GameObject parent, string name) where T : Component {
		GameObject go = new GameObject(name);
		if(parent!=null){
			go.transform.parent = parent.transform;
		}
		// Each added component is filled in turn, so its own unset GameObject and widget fields
		// also get child objects.
		return Fill(go.AddComponent<T>());
	}

	/// <summary>
	/// Gives each unset public GameObject, engine component or widget field a new child object
	/// named after it (under the given parent, else under the component's object).
	/// </summary>
	static T Fill<T>(T component, GameObject parent = null) where T : Component {
		// With no parent given, new objects go under the component's own object.
		GameObject under = parent ?? component.gameObject;
		foreach(FieldInfo field in component.GetType().GetFields()){
			Type type = field.FieldType;
			// Fields already set keep their values, and value-type fields box to a non-null value,
			// so ints and floats are never changed.
			if(field.GetValue(component)!=null){
				continue;
			}
			if(type==typeof(GameObject)){
				GameObject go = new GameObject(field.Name);
				go.transform.parent = under.transform;
				go.AddComponent<SpriteRenderer>();
				field.SetValue(component, go);
			}
			else if(typeof(Component).IsAssignableFrom(type) && (type.Namespace=="UnityEngine" || type.Name.StartsWith("UI") || type==typeof(EnergyBar) || type==typeof(EMTransition))){
				// Add is generic and private, so it is closed over the field's type through
				// reflection with NonPublic | Static.
				MethodInfo add = typeof(Scenes).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type);
				field.SetValue(component, add.Invoke(null, new object[]{ under, field.Name }));
			}
		}
		return component;
	}
}
