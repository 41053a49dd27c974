/*
 * Rule checks beneath the job tests: each builds an exact starting state, often by writing table
 * rows or player data directly, and measures one number. That number is a price, a scale, a
 * per-step displacement or a count of properties by source. Runs use StartRun or StartChallenge
 * from the base, and later runs in a test keep the player data set before earlier ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: purchases, properties and their generations, abilities, challenges,
/// levels, perks, collisions and the scene branches.
/// </summary>
public class RuleTests : GameTest {
	[Fact]
	public void APurchaseIsRefusedWhenShortAndSpendsCashBeforePremiumCash(){
		World world = new World();
		world.AddPlayer(new Player(Table("Classes")["Nakii"], new Hashtable()));
		State.SaveWorlds(new[]{ world });
		Open("Map");
		MapSceneController map = Find<MapSceneController>("MapSceneController");
		TraitSelector slot = All<TraitSelector>()[0];
		Call(slot, "OnTraitClicked");
		Host.Run(0.2f);
		TraitSelector token = Children<TraitSelector>(map.gridTokens).First(t => t.tokenId == "tokenBigger");
		Call(token, "OnTraitClicked");
		Assert.True(map.ButtonPurchaseTrait.gameObject.activeSelf);
		Assert.Equal("99", map.LabelPurchaseTraitCost.text);

		// 60 cash plus 38 premium is 98, one short of 99, so the purchase is refused and nothing
		// changes.
		Data.cash = 60;
		Data.premiumCash = 38;
		map.BuyToken();
		Assert.Null(slot.TraitJSON);
		Assert.Equal(60, Data.cash);

		// With 100 premium, cash goes first: 60 to 0, the other 39 from premium, leaving 61. The
		// trait goes straight to the player and no token is stored.
		Data.premiumCash = 100;
		map.BuyToken();
		Assert.Equal(0, Data.cash);
		Assert.Equal(61, Data.premiumCash);
		Assert.True(slot.player.Traits.ContainsKey("bigger"));
		Assert.Equal(0, Data.GetTokenQuantity("tokenBigger"));
	}

	[Fact]
	public void TraitPropertiesScaleTheSharkByAttributeType(){
		// From a base of 20, "bigger" scales x by 1.2 and "tall" scales y by 1.5; the plain scale
		// attribute reads 0.5 while the x-typed lookup reads 0.
		Shark shark = StartRun("Nakii", "bigger", "tall");
		Host.Step();
		Assert.Equal(20f * 1.2f, shark.transform.localScale.x, 3);
		Assert.Equal(20f * 1.5f, shark.transform.localScale.y, 3);
		Assert.Equal(0.5f, Data.GetAttributeValue("scale"), 3);
		Assert.Equal(0f, Data.GetAttributeValue("scale", "x"));
	}

	[Fact]
	public void APerkActsInTheNextRunOnlyWhileEvolutionsStay(){
		// Two stamina levels give 120 max health. A perk and a trait property lasting two
		// generations are added before the run.
		Data.evolutions["stamina"] = 2;
		Data.UpdateProperties(Table("Perks")["obstacleSpeed"]["properties"], "perk");
		Data.UpdateProperties(JSON.Parse("[{\"id\":\"xSpeed\",\"level\":1,\"generations\":2}]"), "trait");
		Data.perk = "obstacleSpeed";
		Shark shark = StartRun();
		Assert.Equal(120f, shark.HealthMax);
		Host.Run(4f);
		Transform seabed = All<GenericObject>().First(o => o.ObjectType == "seabed").transform;
		float x = seabed.position.x;
		Host.Step();
		// In one step the seabed moves by -0.5 times 0.03 times the level's speed factor; e.g. a
		// factor of 2 gives -0.03.
		Assert.Equal(-0.5f * 0.03f * Game.currentLevel.GetSpeedFactor(), seabed.position.x - x, 4);
		// The two-generation property no longer reads "2" once the run has begun.
		Assert.DoesNotContain(Data.properties, p => (string)p["generations"] == "2");

		// After the run ends the perk is cleared and only evolution properties remain, with
		// maxHealth still 0.2 from the two stamina levels.
		RunUntil(() => Host.CurrentScene == "Map", 30f);
		Assert.Equal("", Data.perk);
		Assert.Equal(new[]{ "evolution" }, Data.properties.Select(p => (string)p["source"]).Distinct());
		Assert.Equal(0.2f, Data.GetAttributeValue("maxHealth"), 3);
	}

	[Fact]
	public void TimedPropertiesCountDownOnlyWhileTheGameRuns(){
		// nakiiVacuum gives vacuum 0.6 from the start of the run.
		Data.abilities["nakiiVacuum"] = 1;
		StartRun();
		Assert.Equal(0.6f, Data.GetAttributeValue("vacuum"), 3);
		// Twelve paused seconds must leave it in place, while 10.1 running seconds end it.
		Press("escape");
		Host.Run(12f);
		Assert.Equal(0.6f, Data.GetAttributeValue("vacuum"), 3);
		Press("escape");
		Host.Run(10.1f);
		Assert.Equal(0f, Data.GetAttributeValue("vacuum"));
	}

	[Fact]
	public void AbilitiesFireAtMostTheirUsesOnHealthAndDeath(){
		// Only three of four presses add an ability property.
		Data.abilities["nakiiGrow"] = 1;
		Shark shark = StartRun();
		for(int i = 0; i < 4; i++){
			Press("space");
		}
		Assert.Equal(3, Data.properties.Count(p => (string)p["source"] == "ability"));

		// Owned abilities carry into later runs because StartRun does not restart the program.
		Data.abilities["martiiMend"] = 1;
		Data.abilities["martiiShell"] = 1;
		Data.abilities["wolfiiRevive"] = 1;
		shark = StartRun("Martii");
		Host.Run(3.1f);
		Assert.DoesNotContain(Data.properties, p => (string)p["source"] == "ability");
		Spawn("mine", shark, 0f);
		Host.Step();
		Assert.Contains(Data.properties, p => (string)p["source"] == "ability" && (string)p["id"] == "healthRegen");
		Host.Run(7.4f);
		Assert.True(shark.Health > 80f);

		// The Wolfii revive keeps the shark alive with more than 35 health once health drops below
		// 1, but only once: the next fall kills it.
		shark = StartRun("Wolfii");
		RunUntil(() => shark.Health < 1f, 20f);
		Host.Run(0.2f);
		Assert.False(shark.IsDead);
		Assert.True(shark.Health > 35f);
		RunUntil(() => shark.IsDead, 10f);
		Assert.True(shark.IsDead);
	}

	[Fact]
	public void AGeneratedPlayerHasItsMandatoryTraitsAndNoExcludedOnes(){
		Open("Map");
		// With "tough" mandatory and five traits excluded, the player gets exactly fast and tough
		// and a worth of 3.
		Player player = PlayerFactory.GeneratePlayer(new List<string>{ "tough" }, "Martii", new List<string>{ "bigger", "magnet", "tall", "heavy", "hungry" });
		Assert.Equal("Martii", player.Id);
		Assert.Equal(new[]{ "fast", "tough" }, player.Traits.Keys.Cast<string>().OrderBy(k => k));
		Assert.Equal(3, player.GetWorth());

		// A random player's class must exist in the Classes table, and it has worth of at least 3
		// or three traits.
		Player random = PlayerFactory.GeneratePlayer();
		Assert.NotNull(Table("Classes")[random.Id]);
		Assert.True(random.GetWorth() >= 3 || random.Traits.Count == 3);
	}

	[Fact]
	public void TheMapKeepsItsSavedPlayersUntilOneIsPickedAndCloneBringsThePickBack(){
		// Each player becomes its class id joined with its sorted trait ids, e.g.
		// "Nakiifasttough", so lists compare regardless of trait order.
		System.Func<IEnumerable<string>> players = () => State.LoadWorlds()[0].Players.Select(p => p.Id + string.Concat(p.Traits.Keys.Cast<string>().OrderBy(k => k)));
		Open("Map");
		List<string> before = players().ToList();
		Open("Map");
		Assert.Equal(before, players());

		// After a pick, the next map's first player has the picked class and traits.
		Call(Find<MapSceneController>("MapSceneController").PlayerSelectors[0].transform, "OnClick");
		Player picked = State.SelectedPlayer;
		Data.evolutions["fortune"] = 10;
		Data.ResetProperties();
		Open("Map");
		Player first = State.LoadWorlds()[0].Players[0];
		Assert.Equal(picked.Id, first.Id);
		Assert.Equal(picked.Traits.Keys.Cast<string>().OrderBy(k => k), first.Traits.Keys.Cast<string>().OrderBy(k => k));
	}

	[Fact]
	public void ChallengeProgressCountsItsOwnGoalAndPaysOnlyTheFirstCompletion(){
		// Tile 1 is the gobbler challenge, run on the gobbleEasy factory set with the dark overlay
		// shown.
		StartChallenge(1);
		Challenge challenge = State.SelectedChallenge;
		Assert.Equal("gobbleEasy", (string)Game.currentLevel.FactorySet["id"]);
		Assert.True(Game.DarkOverlay.activeSelf);

		Shark shark = Game.player;
		Spawn("seaweed", shark);
		Host.Run(0.1f);
		Assert.Equal(0, challenge.Progress);
		// Neither seaweed nor "time" progress counts toward an eat-fish goal; one fish gives 1/25,
		// a completion of 0.04.
		challenge.SetProgress("time", string.Empty, 30);
		Assert.Equal(0, challenge.Progress);
		Spawn("fish", shark);
		Host.Run(0.1f);
		Assert.Equal("1/25", Find<ChallengeGoalPanelController>("ChallengeGoalPanel").label.text);
		Assert.Equal(0.04f, Data.GetChallengeCompletion("gobbler"), 3);

		// Reaching 25 pays 150 once, returns to the map within 3 seconds and saves completion 1.
		int cash = Data.cash;
		challenge.SetProgress("eat", "fish", 25);
		Assert.Equal(cash + 150, Data.cash);
		RunUntil(() => Host.CurrentScene == "Map", 3f);
		Assert.Equal("Map", Host.CurrentScene);
		Assert.Equal(1f, PlayerData.Load("player1").GetChallengeCompletion("gobbler"));

		// A fresh Challenge for gobbler reaching 30 pays nothing more, since the completion is
		// already stored.
		new Challenge(Table("Challenges")["gobbler"]).SetProgress("eat", "fish", 30);
		Assert.Equal(cash + 150, Data.cash);
	}

	[Fact]
	public void AReverseGravityChallengeShrinksTheSharkAndFlipsGravityOnEachHit(){
		// In tile 2 the shark starts with reverse gravity and shrinks below 90% of its size within
		// 3.1 seconds.
		StartChallenge(2);
		Shark shark = Game.player;
		Assert.True(shark.reverseGravity);
		float scale = shark.transform.localScale.x;
		Host.Run(3.1f);
		Assert.True(shark.transform.localScale.x < 0.9f * scale);
		Spawn("mine", shark, 0f);
		Host.Step();
		Assert.False(shark.reverseGravity);
	}

	[Fact]
	public void ALevelEndsAfterItsSecondsAndHandsOnItsPersistentFactories(){
		// The level switches between 19.9 and 20.1 seconds, and easy2 keeps only seabedFactory
		// running into it.
		Data.evolutions["metabolism"] = 20;
		StartRun();
		Host.Run(19.9f);
		Assert.Equal("easy1", (string)Game.currentLevel.FactorySet["id"]);
		Host.Run(0.2f);
		Assert.Equal("easy2", (string)Game.currentLevel.FactorySet["id"]);
		Assert.Equal(new[]{ "seabedFactory" }, Game.currentLevel.GetPersistentFactories().Select(f => (string)f.Factory["id"]));
		Host.Run(30f);
		Assert.False(Game.currentLevel.IsCompleted);

		// After a switch object the level's Player is the new shark.
		Spawn("switchShark", Game.player);
		Host.Run(1.1f);
		Assert.Same(Game.player, Game.currentLevel.Player);
	}

	[Fact]
	public void HomingObjectsHeadForTheSharkAndFollowersTrailTheObjectBeforeThem(){
		// The homing object, once found by its "speed" property, moves along the direction to the
		// shark taken at its start.
		Data.evolutions["metabolism"] = 20;
		Shark shark = StartRun();
		System.Func<string, GenericObject> with = key => All<GenericObject>().FirstOrDefault(o => o.Behaviours.Any(b => b.Properties.ContainsKey(key)));
		RunUntil(() => with("speed") != null, 40f);
		Transform homing = with("speed").transform;
		// Both directions are normalized, so only heading is compared, to two decimals.
		Vector3 start = homing.position, toShark = (shark.transform.position - start).normalized;
		Host.Run(0.5f);
		Vector3 moved = (homing.position - start).normalized;
		Assert.Equal(toShark.x, moved.x, 2);
		Assert.Equal(toShark.y, moved.y, 2);

		// A follower sits one of its own widths right of another object; e.g. width 0.25 with a
		// leader at 1.0 puts it at 1.25.
		RunUntil(() => with("follow") != null, 20f);
		Host.Run(0.2f);
		Transform follower = with("follow").transform;
		// The self-match is excluded because the follower's own x plus its width never equals its
		// x unless the width is 0.
		Assert.Contains(All<GenericObject>(), o => Mathf.Abs(o.transform.position.x + follower.renderer.bounds.size.x - follower.position.x) < 0.001f && o.transform != follower);
	}

	[Fact]
	public void AFormationStartsAtItsRelativeHeightHoversInItsRangeAndItsOffsetsMoveTogether(){
		StartRun();
		JSONNode school = Table("Formations")["fishSchool"];
		// Fixing the start height at 0.33, the amplitude minimum at 0, the direction minimum at 1
		// and the fish factory's only formation narrows the spawn to one known case.
		school["spawn"]["position"]["y"] = JSONNode.Parse("{\"relative\":{\"initial\":0.33}}");
		school["behaviours"][0]["properties"]["amplitude"]["min"] = "0";
		school["behaviours"][0]["properties"]["direction"]["min"] = "1";
		Table("Factories")["fishFactory"]["formations"] = JSONNode.Parse("[{\"id\":\"fishSchool\",\"weight\":1}]");
		List<GenericObject> before = All<GenericObject>();
		new GameObjectFactory(Game.currentLevel, "fishFactory", Game.genericObject, false, new GameObject[0]).Produce();
		List<Transform> fish = All<GenericObject>().Except(before).Select(o => o.transform).ToList();
		Assert.Equal(0.33f, fish[0].position.y, 3);
		Host.Run(1f);
		Assert.NotEqual(0.33f, fish[0].position.y, 3);
		// The second fish sits 0.25 right of the first and the third shares the second's x.
		Assert.Equal(fish[0].position.x + 0.25f, fish[1].position.x, 4);
		Assert.Equal(fish[1].position.x, fish[2].position.x, 4);
	}

	[Fact]
	public void TheProductionSkipPerkHoldsBackProduction(){
		StartRun();
		// A skip percent of 1 with the perk set blocks every obstacle; clearing the perk lets the
		// same call produce.
		Table("Perks")["obstacleProductionSkip"]["effect"]["percent"] = "1";
		Data.perk = "obstacleProductionSkip";
		int count = All<GenericObject>().Count;
		new GameObjectFactory(Game.currentLevel, "obstacleFactory", Game.genericObject, false, new GameObject[0]).Produce(new Vector3(2f, 0f));
		Assert.Equal(count, All<GenericObject>().Count);
		Data.perk = string.Empty;
		new GameObjectFactory(Game.currentLevel, "obstacleFactory", Game.genericObject, false, new GameObject[0]).Produce(new Vector3(2f, 0f));
		Assert.True(All<GenericObject>().Count > count);
	}

	[Fact]
	public void AHitHurtsOnlyAfterTheStartAndItsDebuffStopsSwimmingForItsDuration(){
		// A mine at the very start costs at most 5 health.
		Shark shark = StartRun();
		Spawn("mine", shark, 0f);
		Host.Step();
		Assert.True(shark.Health > 95f);
		Host.Run(3f);
		float health = shark.Health;
		// After 3 seconds a mine costs 20.16, within 0.1.
		Spawn("mine", shark, 0f);
		Host.Step();
		Assert.Equal(health - 20.16f, shark.Health, 1);

		// For 0.8 seconds after the hit, held space leaves the height unchanged; 0.6 seconds later
		// the shark has risen more than 0.05.
		Input.SetKey("space", true);
		float y = shark.transform.position.y;
		Host.Run(0.8f);
		Assert.Equal(y, shark.transform.position.y, 1);
		Host.Run(0.6f);
		Assert.True(shark.transform.position.y > y + 0.05f);
	}

	[Fact]
	public void SuctionFloorHealAndPaperTriggersAct(){
		// A fish 0.15 behind the shark's position is pulled forward and eaten within 2 seconds.
		Shark shark = StartRun();
		GenericObject fish = Spawn("fish", shark, -0.15f);
		float x = fish.transform.position.x;
		Host.Run(0.1f);
		Assert.True(fish.transform.position.x > x);
		RunUntil(() => State.fishGobbled == 1, 2f);
		Assert.Equal(1, State.fishGobbled);

		// Seabed under the shark pushes it up, a healer adds more than 19 health, and a scroll
		// stores the ancientScroll paper.
		Host.Run(1f);
		float y = shark.transform.position.y;
		Spawn("seabed", shark, 0f);
		Host.Run(0.2f);
		Assert.True(shark.transform.position.y > y);

		float health = shark.Health;
		Spawn("healer", shark);
		Host.Step();
		Assert.True(shark.Health > health + 19f);

		Spawn("scroll", shark);
		Host.Step();
		Assert.True(Data.papers.ContainsKey("ancientScroll"));
	}

	[Fact]
	public void ASwitchObjectHandsTheRunToANewSharkOfItsClass(){
		// A switch object stops the game, and 1.1 seconds later a new Wolfii shark has taken over,
		// the old one is inactive and the game runs again at xSpeedInitial 1.2.
		Shark shark = StartRun();
		Spawn("switchShark", shark);
		Host.Step();
		Assert.True(State.gameStopped);
		Host.Run(1.1f);
		Assert.NotSame(shark, Game.player);
		Assert.Equal("Wolfii", State.SecondaryPlayer.Id);
		Assert.False(shark.gameObject.activeSelf);
		Assert.False(State.gameStopped);
		Host.Run(0.5f);
		Assert.Equal(1.2f, Game.player.xSpeedInitial);
	}

	[Fact]
	public void DifficultyStopsAtItsEndsAndRetryReloadsTheGame(){
		// Lowering from the start already reads EASY, and three raises stop at HARD, which is
		// saved as "hard".
		StartRun();
		Game.OnLowerDifficultyClicked();
		Assert.Equal("EASY", Game.LabelDifficulty.text);
		for(int i = 0; i < 3; i++){
			Game.OnIncreaseDifficultyClicked();
		}
		Assert.Equal("HARD", Game.LabelDifficulty.text);
		Assert.Equal("hard", PlayerData.Load("player1").difficulty);

		// Return after death reloads Game, which prints "[scene] Game".
		RunUntil(() => Game.player.IsDead, 30f);
		Press("return");
		Assert.Contains("[scene] Game", Printed);
		Assert.Equal("Game", Host.CurrentScene);
	}

	[Fact]
	public void EachMenuButtonOpensItsScene(){
		// Each row holds the scene, the controller object, the message and the scene expected
		// after it.
		string[][] buttons = {
			new[]{ "Main Menu", "MainMenuSceneController", "OnStartGameClicked", "Map" },
			new[]{ "Main Menu", "MainMenuSceneController", "OnSettingsClicked", "SettingsScene" },
			new[]{ "Map", "MapSceneController", "OnChallengesClicked", "ChallengesScene" },
			new[]{ "Map", "MapSceneController", "OnSettingsClicked", "SettingsScene" },
			new[]{ "Map", "MapSceneController", "OnInventoryClicked", "InventoryScene" },
			new[]{ "ChallengesScene", "ChallengesSceneController", "OnBackClicked", "Map" },
			new[]{ "SettingsScene", "SettingsSceneController", "OnBackClicked", "Map" },
		};
		foreach(string[] button in buttons){
			Open(button[0]);
			Call(button[1], button[2]);
			Assert.Equal(button[3], Host.CurrentScene);
		}
	}

	[Fact]
	public void ArcadeModeSkipsTheMenusAndKeepsTheResultPanel(){
		// With arcade mode set, the splash goes straight to Game with no selected player; the
		// result panel shows the stored best distance and the game stays open 3 seconds later.
		Table("GameParameters")["is_arcade_mode"] = "true";
		Host.Run(3.1f);
		Assert.Equal("Game", Host.CurrentScene);
		Host.Step();
		Press("space");
		RunUntil(() => Game.PanelResult.activeSelf, 30f);
		Assert.Null(State.SelectedPlayer);
		Assert.Equal(Label("LabelResultDistance"), PlayerPrefs.GetInt("BestDistanceeasy") + "M");
		Host.Run(3f);
		Assert.Equal("Game", Host.CurrentScene);
	}
}
