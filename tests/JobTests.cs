/*
 * Each test opens the scene a player would be in and sends the messages a click or key would send.
 * It then advances simulated frames with Host.Step or Host.Run and checks labels, saved data and
 * the current scene. The base restarts the program before every test, so tests share nothing, but
 * within a test the order of calls matters because most asserts read what earlier frames produced.
 * Saved values are read back through PlayerData.Load("player1"), so a check passes only if the
 * value reached storage and not just the live object.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test follows one thing the player does, from the scene the player would be in.
/// </summary>
public class JobTests : GameTest {
	[Fact]
	public void SplashOpensTheMainMenuAfterThreeSeconds(){
		// The switch must fall between 2.9 and 3.1 seconds of simulated time; the two runs bracket
		// that moment, so switching too early or too late both fail.
		Host.Run(2.9f);
		Assert.Equal("SplashScreen", Host.CurrentScene);
		Host.Run(0.2f);
		Assert.Equal("Main Menu", Host.CurrentScene);
	}

	[Fact]
	public void MainMenuTogglesTheCameraClearsEvolutionsAndOpensTheMapOnThePermissionAnswer(){
		Open("Main Menu");
		MainMenuSceneController menu = Find<MainMenuSceneController>("MainMenuSceneController");
		// Two clicks are needed to show the camera icon toggles both ways rather than only being
		// set once.
		Call(menu, "OnCamClicked");
		Assert.Equal("CamIconEnabled", menu.camIcon.GetComponent<SpriteRenderer>().sprite.name);
		Call(menu, "OnCamClicked");
		Assert.Equal("CamIconDisabled", menu.camIcon.GetComponent<SpriteRenderer>().sprite.name);

		// The evolution is saved before clearing, so the load afterwards proves the clear reached
		// storage; without the save the load would read 0 even if clearing did nothing.
		Data.evolutions["jaws"] = 2;
		Data.Save("player1");
		Call(menu, "OnClearDataClicked");
		Assert.Equal(0, PlayerData.Load("player1").GetEvolutionLevel("jaws"));

		// The settings click alone does not change scene; the permission answer sent to the
		// Everyplay object does, going to Settings after a settings click and to the Map when none
		// came first.
		Call(menu, "OnSettingsClicked");
		Call("Everyplay", "EveryplayFaceCamRecordingPermission", "false");
		Assert.Equal("SettingsScene", Host.CurrentScene);
		Open("Main Menu");
		Call("Everyplay", "EveryplayFaceCamRecordingPermission", "false");
		Assert.Equal("Map", Host.CurrentScene);
	}

	[Fact]
	public void MapShowsTheGeneratedPlayersAndOpensTheGameWithTheOneClicked(){
		Open("Map");
		MapSceneController map = Find<MapSceneController>("MapSceneController");
		// Opening the map generates three players into the first saved world.
		Assert.Equal(3, State.LoadWorlds()[0].Players.Count);
		// For each selector: three trait slots, one filled per trait, the selector named after the
		// class's animator, and a glow tinted by worth. Positive worth drops red to 0.6, negative
		// worth drops green to 0.3, zero leaves both at 1; e.g. worth 2 gives r 0.6, g 1.
		foreach(GameObject selector in map.PlayerSelectors){
			var slots = Children<TraitSelector>(selector.transform);
			Player player = slots[0].player;
			Assert.Equal(3, slots.Count);
			Assert.Equal(player.Traits.Count, slots.Count(s => s.TraitJSON != null));
			Assert.Equal((string)player.ClassProperties["animator"], selector.name);
			Color glow = selector.GetComponent<PlayerSelector>().glow1.color;
			Assert.Equal(player.GetWorth() > 0 ? 0.6f : 1f, glow.r);
			Assert.Equal(player.GetWorth() < 0 ? 0.3f : 1f, glow.g);
		}

		// Clicking a filled slot writes "name: English description" into the map tooltip.
		TraitSelector trait = All<TraitSelector>().First(s => s.TraitJSON != null);
		Call(trait, "OnTraitClicked");
		Assert.Equal((string)trait.TraitJSON["name"] + ": " + (string)trait.TraitJSON["description"]["en"], map.tooltip.LabelTooltip.text);

		// The player is read before the click so the test can check that the same object, not a
		// copy, becomes the selected player.
		Player clicked = Children<TraitSelector>(map.PlayerSelectors[1].transform)[0].player;
		Call(map.PlayerSelectors[1].transform, "OnClick");
		Assert.Equal("Game", Host.CurrentScene);
		Assert.Same(clicked, State.SelectedPlayer);
	}

	[Fact]
	public void AHeldTokenFillsAnEmptySlotAndIsSpent(){
		// One saved Nakii holding only "bigger" guarantees an empty slot to click.
		World world = new World();
		world.AddPlayer(new Player(Table("Classes")["Nakii"], new Hashtable{ { "bigger", Table("Traits")["bigger"] } }));
		State.SaveWorlds(new[]{ world });
		Open("Map");
		MapSceneController map = Find<MapSceneController>("MapSceneController");
		TraitSelector slot = All<TraitSelector>().First(s => s.TraitJSON == null);
		Call(slot, "OnTraitClicked");
		// The token panel gets 0.2 seconds to open; it lists one entry per Tokens table row, each
		// at X0 since nothing is owned yet.
		Host.Run(0.2f);
		var tokens = Children<TraitSelector>(map.gridTokens);
		Assert.Equal(Table("Tokens").Count, tokens.Count);
		Assert.All(tokens, t => Assert.Equal("X0", t.labelQuantity.text));

		// A token for a trait the player lacks, with quantity 1, makes the map offer Use rather
		// than Purchase.
		TraitSelector token = tokens.First(t => !slot.player.Traits.ContainsKey((string)t.TraitJSON["id"]));
		Data.UpdateToken(token.tokenId, 1);
		Call(token, "OnTraitClicked");
		Assert.True(map.ButtonUseToken.gameObject.activeSelf);
		Assert.False(map.ButtonPurchaseTrait.gameObject.activeSelf);

		// Using the token leaves the slot's scale as it was, fills the slot with the token's
		// trait, adds the trait to the player, spends the stored quantity to 0, saves the world
		// and closes the panel.
		Vector3 size = slot.playerSelector.transform.localScale;
		map.UseToken();
		Assert.Equal(size.x, slot.playerSelector.transform.localScale.x, 4);
		Assert.Same(token.TraitJSON, slot.TraitJSON);
		Assert.True(slot.player.Traits.ContainsKey((string)token.TraitJSON["id"]));
		Assert.Equal(0, PlayerData.Load("player1").GetTokenQuantity(token.tokenId));
		Assert.Contains(State.LoadWorlds()[0].Players, p => p.Traits.ContainsKey((string)token.TraitJSON["id"]));
		Assert.False(map.PanelTokens.activeSelf);

		// A token whose trait the player already has must add no property when used, checked by
		// the unchanged count of properties.
		Call(All<TraitSelector>().First(s => s.TraitJSON == null), "OnTraitClicked");
		Host.Run(0.2f);
		TraitSelector owned = Children<TraitSelector>(map.gridTokens).First(t => slot.player.Traits.ContainsKey((string)t.TraitJSON["id"]));
		Data.UpdateToken(owned.tokenId, 1);
		Call(owned, "OnTraitClicked");
		int properties = Data.properties.Count;
		map.UseToken();
		Assert.Equal(properties, Data.properties.Count);
	}

	[Fact]
	public void ARunProducesMovingObjectsAndTheSharkEatsSwimsAndHungers(){
		// StartRun gives a Nakii with no traits. After 3 seconds a fish has come in left of x 2.5,
		// the distance label has left "M 0" and hunger is below full.
		Shark shark = StartRun();
		Host.Run(3f);
		Assert.Contains(All<GenericObject>(), o => o.ObjectType == "fish" && o.transform.position.x < 2.5f);
		Assert.NotEqual("M 0", Label("LabelDistance"));
		Assert.True(Game.hungerBar.GetComponent<EnergyBar>().ValueF < 1f);

		// A fish spawned just ahead of the mouth is eaten within 0.1 seconds, counting one gobble
		// and 10 cash.
		Spawn("fish", shark);
		Host.Run(0.1f);
		Assert.Equal(1, State.fishGobbled);
		Assert.Equal("10", Label("cashLabel"));

		// Holding space for half a second must raise the shark above where it was.
		float y = shark.transform.position.y;
		Input.SetKey("space", true);
		Host.Run(0.5f);
		Input.SetKey("space", false);
		Assert.True(shark.transform.position.y > y);
	}

	[Fact]
	public void EscapePausesAndResumesAndHelpToggles(){
		// Without StartRun's key press the tutorial is showing and the game stays stopped until
		// return is pressed.
		State.SelectedPlayer = PlayerFactory.GeneratePlayer();
		Open("Game");
		Assert.True(Game.tutorial.activeSelf);
		Assert.True(State.gameStopped);
		Press("return");
		Assert.False(Game.tutorial.activeSelf);
		Assert.False(State.gameStopped);

		// The distance is recorded after the pause so a full paused second can be shown to leave
		// it unchanged.
		Host.Run(0.5f);
		Press("escape");
		Assert.True(Game.PanelPause.activeSelf);
		Assert.True(State.gameStopped);
		float distance = Game.player.distance;
		Host.Run(1f);
		Assert.Equal(distance, Game.player.distance);
		Press("escape");
		Host.Step();
		Assert.False(Game.PanelPause.activeSelf);
		Assert.False(State.gameStopped);

		// ShowHelp toggles the help panel each call.
		Game.ShowHelp();
		Assert.True(Game.help.activeSelf);
		Game.ShowHelp();
		Assert.False(Game.help.activeSelf);
	}

	[Fact]
	public void DeathStoresTheBestDistanceAndTheDeadPlayerThenReturnsToTheMap(){
		// The user is set before the run so the best-distance stat is submitted and shows in the
		// printed external calls.
		Call("KongregateAPI", "OnKongregateAPILoaded", "7|sam|token");
		// The shark gets no input and RunUntil waits up to 30 simulated seconds for it to die.
		Shark shark = StartRun("Nakii", "tough");
		Player player = State.SelectedPlayer;
		RunUntil(() => shark.IsDead, 30f);
		Assert.True(shark.IsDead);
		// 1.1 seconds after death the new-best panel shows the distance stored under
		// "BestDistance" plus the difficulty "easy", and the dead player's worth is stored as the
		// previous worth; one more second reaches the map.
		Host.Run(1.1f);
		int best = PlayerPrefs.GetInt("BestDistanceeasy");
		Assert.True(best > 0);
		Assert.True(Game.PanelNewBest.activeSelf);
		Assert.Equal(best + "M", Label("LabelNewBestDistance"));
		Assert.Contains("[external] kongregate.stats.submit(\"Best Distance: easy\", " + best + ")", Printed);
		Assert.Equal(player.GetWorth(), PlayerData.Load("player1").GetPreviousPlayerWorth());
		Host.Run(1f);
		Assert.Equal("Map", Host.CurrentScene);
		// The next run shows the stored best time to two decimals, e.g. 12.3456 reads "Best:
		// 12.35s".
		StartRun();
		Assert.Equal("Best: " + PlayerPrefs.GetFloat("BestTime").ToString("f2") + "s", Label("bestTimeLabel"));
	}

	[Fact]
	public void AChallengeStartsWithItsRequirementsAndCountsItsGoal(){
		// Three tiles numbered 1 to 3; clicking the first fills the info panel with name,
		// suggested evolutions and cash reward.
		Open("ChallengesScene");
		var tiles = All<ChallengeNumberPanelController>();
		Assert.Equal(new[]{ "1", "2", "3" }, tiles.Select(t => t.labelChallengeNo.text));
		Call(tiles[0], "OnClicked");
		Assert.Equal("survival", Label("labelChallengeName"));
		Assert.Equal("Stamina, Metabolism", Label("labelChallengeEvolutionSuggestions"));
		Assert.Equal("100", Label("labelChallengeRewardCash"));

		// Go opens the game with a player holding the challenge's required "fast" trait.
		Call("InfoPanel", "OnGoClicked");
		Assert.Equal("Game", Host.CurrentScene);
		Assert.True(State.SelectedPlayer.Traits.ContainsKey("fast"));
		Host.Run(0.1f);
		Press("space");
		// Sinking gathers speed by the controls' 0.015 a step times the required gravity 1.3 plus
		// the gravity attribute.
		float velocity = Game.player.GetComponent<Rigidbody2D>().velocity.y;
		Host.Step();
		Assert.Equal(-0.015f * (1.3f + Data.GetAttributeValue("gravity")), Game.player.GetComponent<Rigidbody2D>().velocity.y - velocity, 4);
		// The waves layer sits at y 0.6 in this challenge, challenge properties are added, and the
		// goal label goes from 0/30 to 2/30 over 2.1 seconds.
		Assert.Equal(0.6f, GameObject.Find("LayerWaves").transform.position.y, 3);
		Assert.Contains(Data.properties, p => (string)p["source"] == "challenge");
		Assert.Equal("0/30", Find<ChallengeGoalPanelController>("ChallengeGoalPanel").label.text);
		Host.Run(2.1f);
		Assert.Equal("2/30", Find<ChallengeGoalPanelController>("ChallengeGoalPanel").label.text);
	}

	[Fact]
	public void AnEvolutionShowsItsCostAndEvolvingSpendsAndSavesIt(){
		// Four evolution icons, none owned, so each shows its x mark and progress reads 0%.
		Open("InventoryScene");
		InventorySceneController inventory = Find<InventorySceneController>("InventorySceneController");
		var icons = All<PropertyIconSelector>();
		Assert.Equal(4, icons.Count);
		Assert.All(icons, i => Assert.True(i.xMark.activeSelf));
		Assert.Equal("Evolution Progress: 0%", Label("EvolutionProgressLabel"));

		PropertyIconSelector jaws = icons.First(i => (string)i.data["id"] == "jaws");
		Call(jaws, "OnClick");
		// The expected label is built from GetUpgradeCost, so the check holds whatever the price
		// table says.
		int cost = inventory.GetUpgradeCost(jaws.data);
		Assert.Equal(cost + " x", Label("EvolutionInfoUpgradeCost"));
		Assert.True(inventory.EvolutionInfoUpgradeButton.activeSelf);

		// Cash is set 5 above the cost so exactly 5 left over proves the whole cost, and only
		// that, was taken; one jaws level then gives vacuum 0.2.
		Data.cash = cost + 5;
		inventory.Evolve();
		Assert.Equal(5, Data.cash);
		Assert.Equal("Evo: 1", Label("EvolutionInfoLevel"));
		Assert.Equal(1, PlayerData.Load("player1").GetEvolutionLevel("jaws"));
		Assert.Equal(0.2f, Data.GetAttributeValue("vacuum"), 3);
	}

	[Fact]
	public void APerkAndATokenAreBoughtAndPremiumCashAdded(){
		Open("InventoryScene");
		InventorySceneController inventory = Find<InventorySceneController>("InventorySceneController");
		// In the perks tab obstacleSpeed costs 49, so buying with 60 cash leaves 11, saves the
		// perk and closes the tab.
		Call(inventory, "OnWolfiiClicked");
		Call("TabPerks", "OnClick");
		Host.Run(0.1f);
		PropertyIconSelector perk = All<PropertyIconSelector>().First(i => (string)i.data["id"] == "obstacleSpeed");
		Call(perk, "OnClick");
		Assert.Equal("1-Time Perk", Label("EvolutionInfoType"));
		Assert.Equal("49 x", Label("PerkInfoUpgradeCost"));
		Data.cash = 60;
		inventory.PurchasePerk();
		Assert.Equal("obstacleSpeed", PlayerData.Load("player1").perk);
		Assert.Equal(11, Data.cash);
		Assert.False(inventory.TabPerks.activeSelf);

		// OnBuyMoreClicked adds 100 premium cash; buying tokenBigger leaves 12, so it cost 88, and
		// saves one token.
		Call(inventory, "OnWolfiiClicked");
		Call("TabTokens", "OnClick");
		Host.Run(0.1f);
		PropertyIconSelector token = All<PropertyIconSelector>().First(i => (string)i.data["id"] == "tokenBigger");
		Call(token, "OnClick");
		inventory.OnBuyMoreClicked();
		Assert.Equal(100, Data.premiumCash);
		inventory.PurchaseToken();
		Assert.Equal("X1", Label("EvolutionInfoLevel"));
		Assert.Equal(1, PlayerData.Load("player1").GetTokenQuantity("tokenBigger"));
		Assert.Equal(12, Data.premiumCash);
	}

	[Fact]
	public void ASharkClassListsItsFoundAbilitiesAndSellsThem(){
		// Wolfii lists one found ability, wolfiiLunge, at 99; the first purchase lacks the cash
		// and keeps the button, the second with 100 cash buys it, hides the button and saves it.
		Open("InventoryScene");
		Call("InventorySceneController", "OnWolfiiClicked");
		Host.Run(0.1f);
		Assert.Equal("Wolfii", Label("LabelSharkType"));
		var abilities = All<SharkAbilitySelector>();
		Assert.Equal(new[]{ "wolfiiLunge" }, abilities.Select(a => a.abilityId));

		Call(abilities[0], "OnClick");
		Assert.Equal("99", Label("LabelCost"));
		PanelSharkController panel = Find<PanelSharkController>("PanelShark");
		panel.PurchaseSelection();
		Assert.True(panel.ButtonPurchase.activeSelf);
		Data.cash = 100;
		panel.PurchaseSelection();
		Assert.False(panel.ButtonPurchase.activeSelf);
		Assert.True(PlayerData.Load("player1").abilities.ContainsKey("wolfiiLunge"));

		Call("InventorySceneController", "OnRestartClicked");
		Assert.Equal("Map", Host.CurrentScene);
	}

	[Fact]
	public void SettingsChangeTheControlsAndClearTheData(){
		// The default scheme is averageAcceleration, and choosing flappyStyle is saved at once.
		Open("SettingsScene");
		Assert.Equal("Control Scheme: averageAcceleration", Label("labelControlScheme"));
		Call("SettingsSceneController", "OnFlappyStyleClicked");
		Assert.Equal("Control Scheme: flappyStyle", Label("labelControlScheme"));
		Assert.Equal("flappyStyle", (string)PlayerData.Load("player1").controls["id"]);

		// Clearing empties the stored player string and resets the live cash and controls to their
		// defaults.
		Data.cash = 40;
		Call("SettingsSceneController", "OnClearDataClicked");
		Assert.Equal("", PlayerPrefs.GetString("player1"));
		Assert.Equal(0, Data.cash);
		Assert.Equal("averageAcceleration", (string)Data.controls["id"]);
	}

	[Fact]
	public void AnOwnedAbilityFiresOnItsKeyForItsDurationAndShowsInTheTraitGrid(){
		// Owning nakiiGrow before the run makes the next space press after the start fire it.
		Data.abilities["nakiiGrow"] = 1;
		Shark shark = StartRun();
		Host.Run(0.5f);
		float scale = shark.transform.localScale.x;
		// StartRun's own press began the run, so this second press fires the ability: scale grows
		// 1.2 times and a timed trait joins the grid, then all of it is undone after 3.1 seconds.
		Press("space");
		Host.Step();
		Assert.Equal(scale * 1.2f, shark.transform.localScale.x, 3);
		Assert.Contains(Children<TraitSelector>(Game.gridTraits), t => t.TraitJSON["duration"] != null);

		Host.Run(3.1f);
		Assert.Equal(scale, shark.transform.localScale.x, 3);
		Assert.DoesNotContain(Data.properties, p => (string)p["source"] == "ability");
		Assert.DoesNotContain(Children<TraitSelector>(Game.gridTraits), t => t.TraitJSON["duration"] != null);
	}

	[Fact]
	public void KongregateStatsGoOutOnlyOnceTheUserIsSet(){
		// Stats sent before OnKongregateAPILoaded print nothing; the "id|name|token" string sets
		// the user, after which each stat prints as a submit call.
		KongregateHelper kongregate = Find<KongregateHelper>("KongregateAPI");
		kongregate.UpdateStat("Fish", 3);
		Assert.DoesNotContain(Printed, line => line.Contains("kongregate.stats.submit"));
		Call(kongregate, "OnKongregateAPILoaded", "7|sam|token");
		Assert.Equal("userId: 7, username: sam, token: token", kongregate.ToString());
		kongregate.UpdateStat("Fish", 3);
		Assert.Contains("[external] kongregate.stats.submit(\"Fish\", 3)", Printed);
	}

	[Fact]
	public void EveryTableOfTheIndexIsServedByKey(){
		// Every table named in the Dictionaries index must load with more than one data entry, and
		// an unknown name gives null.
		JSONNode index = JSON.Parse(Resources.Load<TextAsset>("Dictionaries/Dictionaries").text)["data"];
		foreach(JSONNode entry in index.Childs){
			Assert.True(DictionaryManager.Instance.Get((string)entry["id"])["data"].Count > 1);
		}
		Assert.Equal("easy2", (string)Table("Levels")["easy1"]["nextLevel"]);
		Assert.Null(DictionaryManager.Instance.Get("Nothing"));
	}

	[Fact]
	public void SavedStateIsReadBackOnTheNextStart(){
		// A unique temp file gives the test its own prefs storage, and restarting with it stands
		// for a second launch reading what the first saved.
		string file = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
		try{
			Restart(file);
			Open("Map");
			// The class ids are recorded so the second start can be shown to load the same map
			// players.
			string[] classes = State.LoadWorlds()[0].Players.Select(p => p.Id).ToArray();
			Open("InventoryScene");
			Find<InventorySceneController>("InventorySceneController").OnBuyMoreClicked();
			State.fishGobbledTotal = 4;
			State.SaveData();

			Restart(file);
			Assert.Equal(100, Data.premiumCash);
			Assert.Equal(4, State.fishGobbledTotal);
			Assert.Equal(classes, State.LoadWorlds()[0].Players.Select(p => p.Id));
		}
		finally{
			PlayerPrefs.FilePath = null;
			File.Delete(file);
		}
	}

	[Fact]
	public void ComponentsRotateMoveReloadAndSeeTheCamera(){
		// Rotate turns 10 degrees in one second, and the falling object, moving down at 0.1, has
		// been destroyed by then, which Unity's overloaded == reports as null.
		Transform rotating = new GameObject("Rotating").AddComponent<Rotate>().transform;
		GameObject falling = new GameObject("Falling");
		Component move = falling.AddComponent("MoveBehaviour");
		move.GetType().GetField("speed").SetValue(move, 0.1f);
		move.GetType().GetField("direction").SetValue(move, new Vector3(0f, -1f));
		Host.Run(1f);
		Assert.Equal(10f, rotating.localEulerAngles.z, 2);
		Assert.True(falling == null);

		// A sprite at x 1 is inside a new camera's view and one at x 4 is outside.
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
		sprite.transform.position = new Vector3(1f, 0f);
		Assert.True(sprite.IsVisibleFrom(camera));
		sprite.transform.position = new Vector3(4f, 0f);
		Assert.False(sprite.IsVisibleFrom(camera));

		// An obstacle triggered by a collider tagged "shark" reloads the Game scene on the next
		// step.
		GameObject shark = new GameObject("Shark");
		shark.tag = "shark";
		new GameObject("Obstacle").AddComponent<Obstacle>().SendMessage("OnTriggerEnter", shark.AddComponent<Collider>());
		Host.Step();
		Assert.Equal("Game", Host.CurrentScene);
	}
}
