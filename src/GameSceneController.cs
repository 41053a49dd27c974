/*
 * Runs a play session in the Game scene. Start plays music, applies the selected challenge's sea
 * level, darkness and stage, picks the starting level for the player's difficulty, builds trait
 * icons and starts Everyplay recording, leaving the game stopped. Each frame, Update either ends
 * the session once, when the player dies or the challenge completes, or advances the current
 * Level, swapping in the next level when it completes. PauseGame and StartGame toggle the
 * gameStopped flag on the shared GameStateManager, which gates time and level switching. EndGame
 * records the run, updates bests, saves and leaves for the Map or shows results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSceneController : MonoBehaviour {

	GameStateManager state;

	public GameObject FishBone;
	public GameObject genericObject;
	public GameObject[] particleSystems;
	public Shark player;
	public Level currentLevel;
	public GameObject PanelResult;
	public GameObject PanelNewBest;
	public GameObject PanelPause;
	public GameObject DarkOverlay;
	public GameObject tutorial;
	public GameObject help;
	public GameObject pointer;
	public GameObject arrows;
	public GameObject helpLine;
	public GameObject sidebar;
	public GameObject cashSection;

	public ChallengeGoalPanelController challengeGoalPanel;

	public UILabel LabelDistance;
	public UILabel cashLabel;
	public UILabel bestTimeLabel;
	public UILabel healthLabel;
	public UILabel pauseLabel;
	public UILabel LabelResultDistance;
	public UILabel LabelResultBestDistance;
	public UILabel LabelNewBestDistance;
	public UILabel LabelStartTimer;
	public UILabel LabelDifficulty;

	public GameObject hungerBar;
	public GameObject transitionGameOver;
	public GameObject explode;

	public UIGrid gridTraits;
	public UIGrid gridTraitExplanation;
	public UIGrid gridSelectedTraitExplanation;
	public GameObject traitIconPrefab;
	public GameObject divineHaloPrefab;
	/// <summary>
	/// Index given to each new Level; it starts at 0 and goes up by one each time a level
	/// completes.
	/// </summary>
	int levelNo;
	/// <summary>
	/// Set once the session end has been triggered, so EndGame starts only once even though Update
	/// reaches the death or completion branch every frame after.
	/// </summary>
	bool endingGame;
	/// <summary>
	/// Guards against overlapping trait-grid rebuilds: it is set in ResetGridTraits and cleared
	/// only at the end of its coroutine, so calls made in between return at once.
	/// </summary>
	bool resettingTraits;
	/// <summary>
	/// While this is zero or above, Update shows its ceiling on LabelStartTimer and counts it down
	/// by frame time; once negative, the label is hidden.
	/// </summary>
	float startGameTimer;
	PlayerData playerData;
	Challenge challenge;
	/// <summary>
	/// Stays false until the first StartGame, so PauseGame shows the tutorial instead of the pause
	/// panel before play has begun.
	/// </summary>
	bool isGameStarted;

	// Use this for initialization
	void Start () {
		state = GameStateManager.GetInstance();

		// Audio setup errors are only logged, so the rest of scene setup still runs.
		try {
			GameStateManager.GetInstance().AudioSource.clip = Resources.Load<AudioClip>("Audio/Music/island");
			GameStateManager.GetInstance().AudioSource.Play();
		} catch (Exception ex) {
			Debug.Log(ex.Message);
		}

		if (state.SelectedChallenge != null) {
			cashSection.gameObject.SetActive(false);
			challengeGoalPanel.gameObject.SetActive(true);
			challenge = state.SelectedChallenge;

			GameObject.Find("Camera").GetComponent<AudioSource>().pitch = 1.3f;

			if (challenge.Info["requirements"] != null) {
				if (challenge.Info["requirements"]["seaLevel"] != null) {
					GameObject waves = GameObject.Find("LayerWaves");
					// Waves and sea fill move up by the same seaLevel offset; for example, 2
					// raises both layers by 2 units.
					waves.transform.position = new Vector3(waves.transform.position.x, waves.transform.position.y + challenge.Info["requirements"]["seaLevel"].AsFloat);
					GameObject seaFill = GameObject.Find("LayerSeafill");
					seaFill.transform.position = new Vector3(seaFill.transform.position.x, seaFill.transform.position.y + challenge.Info["requirements"]["seaLevel"].AsFloat);
				}

				if (challenge.Info["requirements"]["dark"] != null) {
					DarkOverlay.SetActive(true);
				}
			}
		}

		state.time = 0f;
		playerData = state.PlayerData;
		LabelDifficulty.text = playerData.difficulty.ToUpper();
		JSONNode levels = DictionaryManager.Instance.Get("Levels")["data"];
		// A challenge stage, when present, replaces the whole Levels data as the list searched for
		// the starting level.
		if (state.SelectedChallenge != null && state.SelectedChallenge.Stage != null) {
			levels = state.SelectedChallenge.Stage;
		}

		foreach (JSONNode node in levels.Childs) {
			// The first node flagged isStartingLevel whose difficulty equals the player's becomes
			// the current level. If none matches, currentLevel keeps its prior value.
			if (node["isStartingLevel"] != null && node["isStartingLevel"].AsBool && (string) node["difficulty"] == playerData.difficulty) {
				this.currentLevel = new Level(levelNo, node, player, genericObject, particleSystems);
				GameStateManager.GetInstance().CurrentLevel = currentLevel;
				break;
			}
		}

		ResetGridTraits();

		// set traits for tutorial
		JSONNode traits = DictionaryManager.Instance.Get("Traits")["data"];
		// Each Traits dictionary entry gets one icon in the explanation grid, scaled to 0.625 and
		// labelled with its English description.
		foreach (JSONNode node in traits.Childs) {
			GameObject icon = (GameObject) Instantiate(traitIconPrefab, Vector3.zero, Quaternion.identity);
			icon.transform.localScale = new Vector3(0.625f, 0.625f);
			icon.transform.parent = gridTraitExplanation.transform;
			icon.GetComponent<Animator>().CrossFade("Idle", 0.2f);
			TraitSelector selector = icon.GetComponent<TraitSelector>();
			selector.labelQuantity.gameObject.SetActive(true);
			selector.labelQuantity.text = node["description"]["en"];
			selector.iconRenderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) node["icon"]);

		}
		gridTraitExplanation.Reposition();

		bestTimeLabel.text = "Best: " + state.bestTime.ToString ("f2") + "s";

		if (Everyplay.SharedInstance.IsSupported ())
		{
			Everyplay.SharedInstance.StartRecording();
			if (Everyplay.SharedInstance.FaceCamIsRecordingPermissionGranted ())
			{
				Everyplay.SharedInstance.FaceCamStartSession();
				Everyplay.SharedInstance.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomRight);
				Everyplay.SharedInstance.FaceCamSetPreviewSideWidth(32);
			}
		}

		// Play stays stopped until StartGame clears this flag; StartGame is reached through
		// PauseGame when the game is already stopped.
		state.gameStopped = true;
	}

	void Update() {
		if (startGameTimer >= 0) {
			LabelStartTimer.gameObject.SetActive(true);
			startGameTimer -= Time.deltaTime;
			LabelStartTimer.text = Mathf.Ceil(startGameTimer).ToString();
		} else {
			LabelStartTimer.gameObject.SetActive(false);
		}

		// Escape toggles: PauseGame pauses a running game and restarts a stopped one, unless the
		// player is dead.
		if (Input.GetKeyUp ("escape")) {
			PauseGame();
		}

		LabelDistance.text = "M " + Mathf.RoundToInt(player.distance).ToString ();
		playerData.Update();

		// Death is checked before challenge completion, and both branches force gameStopped again
		// on every frame.
		if (player.IsDead) {
			// While dead, space, return or escape reloads the Game scene for a retry.
			if (Input.GetKeyUp("space") || Input.GetKeyUp("return") || Input.GetKeyUp("escape")) {
				OnRetryClicked();
			}
			if (!endingGame) {
				hungerBar.GetComponent<EnergyBar> ().ValueF = 0.0f;
				endingGame = true;
				StartCoroutine(EndGame());
			}
			state.gameStopped = true;
		} else if (challenge != null && challenge.IsChallengeCompleted()) {
			if (!endingGame) {
				GA.API.Design.NewEvent("Game:Challenge:ChallengeCompleted:" + (string) challenge.Info["id"]);
				// Clearing the selected challenge before EndGame runs keeps EndGame from also
				// sending a challenge-failed event for a completed challenge.
				GameStateManager.GetInstance().SelectedChallenge = null;
				endingGame = true;
				StartCoroutine(EndGame());
			}
			state.gameStopped = true;
		}
		else {
			// The level updates even while stopped; only level switching, time and the HUD below
			// are gated by gameStopped.
			currentLevel.Update(Time.deltaTime);

			if (!GameStateManager.GetInstance().gameStopped) {

				// The old level's persistent factories are taken before it is replaced, then added
				// to the new level, so they carry over.
				if (currentLevel.IsCompleted) {
					levelNo++;
					List<GameObjectFactory> factories = currentLevel.GetPersistentFactories();
					JSONNode levels = DictionaryManager.Instance.Get("Levels")["data"];
					// GetNextLevelId is read from the finished level, because the field is
					// reassigned only after the new Level is built from that Levels entry.
					this.currentLevel = new Level(levelNo, levels[currentLevel.GetNextLevelId()], player, genericObject, particleSystems);
					GameStateManager.GetInstance().CurrentLevel = currentLevel;
					currentLevel.AddFactories(factories);
				}

				state.time += Time.deltaTime;
				if (challenge != null) {
					// Challenge time progress counts whole seconds, so 12.7 s counts as 12.
					challenge.SetProgress("time", string.Empty, Mathf.FloorToInt(state.time));
				}
				cashLabel.text = playerData.cash.ToString();
				// The hunger bar shows the health ratio; 30 of 120 gives 0.25.
				hungerBar.GetComponent<EnergyBar> ().ValueF = player.Health / player.HealthMax;

				helpLine.transform.position = new Vector3(helpLine.transform.position.x, player.transform.position.y);

				Color originalColor = FishBone.GetComponent<SpriteRenderer>().color;
				// The blue channel rises by frame time each frame, so the yellow set by
				// AnimateFishBone (blue 0) fades back toward white over about one second.
				FishBone.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, originalColor.b + Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Rebuilds the trait grid, keeping existing icons except those that have expired.
	/// </summary>
	public void NotifyPropertiesChanged() {
		ResetGridTraits();
	}

	void ResetGridTraits() {
		ResetGridTraits(false);
	}

	/// <summary>
	/// With clearAll, every icon is destroyed; otherwise only icons that both expire and have
	/// expired are removed. The rebuild itself is deferred to the coroutine.
	/// </summary>
	void ResetGridTraits(bool clearAll) {
		if (resettingTraits) {
			return;
		}

		resettingTraits = true;
		foreach (Transform t in gridTraits.transform) {
			if (clearAll || (t.GetComponent<TraitSelector>().Expires() && t.GetComponent<TraitSelector>().IsExpired())) {
				Destroy(t.gameObject);
			}
		}

		StartCoroutine(ResetGridTraitsCoroutine());
	}

	IEnumerator ResetGridTraitsCoroutine() {
		// Destroy takes effect at the end of the frame, so waiting lets the icons destroyed above
		// disappear before the grid is scanned for existing ones.
		yield return new WaitForSeconds(0.0001f);
		gridTraits.gameObject.layer = 9;
		// Every player property whose source does not contain "evolution" gets an icon. Properties
		// are matched to existing icons by node reference, so kept icons are not duplicated.
		List<JSONNode> list = GetAllPropertiesExcept("evolution");

		foreach (JSONNode node in list) {
			bool existsAlready = false;
			foreach (Transform t in gridTraits.transform) {
				if (t.GetComponent<TraitSelector>().TraitJSON == node) {
					existsAlready = true;
					break;
				}
			}

			if (existsAlready) {
				continue;
			}

			string propertyId = (string) node["id"];
			JSONNode dictionaryNode = DictionaryManager.Instance.Get("Properties")["data"][propertyId];

			// Properties without an icon in the Properties dictionary get no grid entry.
			if (dictionaryNode["icon"] == null) {
				continue;
			}

			GameObject icon = (GameObject) Instantiate(traitIconPrefab, Vector3.zero, Quaternion.identity);
			TraitSelector selector = icon.GetComponent<TraitSelector>();
			SpriteRenderer renderer = selector.iconRenderer;

			icon.transform.parent = gridTraits.transform;
			// The icon and its sprite and label children are put on the grid's layer so they
			// render with it.
			icon.layer = gridTraits.gameObject.layer;
			icon.transform.localScale = new Vector3(1.0f, 1.0f);

			selector.TraitJSON = node;
			selector.labelQuantity.text = dictionaryNode["description"]["en"];
			renderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) dictionaryNode["icon"]);
			renderer.gameObject.layer = gridTraits.gameObject.layer;
			selector.labelQuantity.gameObject.SetActive(true);
			selector.labelQuantity.gameObject.layer = gridTraits.gameObject.layer;

			// Timed properties make their icon vanish after the given duration.
			if (node["duration"] != null) {
				icon.GetComponent<TraitSelector>().Vanish(node["duration"].AsFloat);
			}
		}

		gridTraits.Reposition();
		resettingTraits = false;
	}

	public List<JSONNode> GetProperties() {
		return GetProperties(string.Empty);
	}

	public List<JSONNode> GetProperties(string source) {
		// Builds a dictionary name by upper-casing the source's first letter and appending "s";
		// for example, "trait" gives "Traits", and an empty source gives an empty name.
		string dictionaryName = string.IsNullOrEmpty(source) ? string.Empty : char.ToUpper(source[0]) + source.Substring(1) + "s";
		return GetProperties(source, dictionaryName);
	}

	public List<JSONNode> GetProperties(string source, string dictionaryName) {
		List<JSONNode> filteredProperties = new List<JSONNode>();
		foreach (JSONNode property in playerData.properties) {
			// Matches by substring on each property's source and writes the dictionary name into
			// every matching node in playerData.
			if (string.IsNullOrEmpty(source) || ((string) property["source"]).Contains(source)) {
				property["dictionary"] = dictionaryName;
				filteredProperties.Add(property);
			}
		}

		return filteredProperties;
	}

	public List<JSONNode> GetAllPropertiesExcept(string source) {
		List<JSONNode> filteredProperties = new List<JSONNode>();
		foreach (JSONNode property in playerData.properties) {
			// Keeps properties whose source does not contain the given text; "evolution" drops,
			// for example, "evolution:fin".
			if (!((string) property["source"]).Contains(source)) {
				filteredProperties.Add(property);
			}
		}

		return filteredProperties;
	}

	public void PauseGame() {
		// When running, this pauses; when already stopped, it starts the game unless the player is
		// dead.
		if (!GameStateManager.GetInstance().gameStopped) {
			GameStateManager.GetInstance().gameStopped = true;
			if (!isGameStarted) {
				tutorial.SetActive(true);
			} else {
				PanelPause.SetActive(true);
			}

			// Paused trait icons show their labels and play Show; StartGameCoroutine hides them
			// again.
			foreach (Transform trait in gridTraits.transform) {
				trait.GetComponent<TraitSelector>().labelQuantity.gameObject.SetActive(true);
				trait.gameObject.GetComponent<Animator>().SetTrigger("Show");
			}
		} else {
			if (!player.IsDead) {
				StartGame();
			}
		}
	}

	public void ShowHelp() {
		help.SetActive(!help.activeInHierarchy);
	}

	public void SwitchPlayer(Shark newPlayer) {
		player = newPlayer;
		ResetGridTraits(true);
	}

	public void AnimateFishBone() {
		FishBone.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 0f);
	}

	public void StartGame() {
		if (!isGameStarted) {
			isGameStarted = true;
		}
		// A start is launched only when no countdown is running.
		if (startGameTimer <= 0) {
			StartCoroutine(StartGameCoroutine());
		}
	}

	IEnumerator StartGameCoroutine() {
		// The countdown is set to zero here, so the wait is effectively immediate.
		startGameTimer = 0f;
		yield return new WaitForSeconds(startGameTimer);

		foreach (Transform trait in gridTraits.transform) {
			trait.GetComponent<TraitSelector>().labelQuantity.gameObject.SetActive(false);
		}
		GameStateManager.GetInstance().gameStopped = false;
		tutorial.SetActive(false);
		PanelPause.SetActive(false);
		foreach (Transform trait in gridTraits.transform) {
			if (trait.gameObject.GetComponent<Animator>()) {
				trait.gameObject.GetComponent<Animator>().SetTrigger("Hide");
			}
		}
	}

	IEnumerator EndGame() {
		state.CurrentLevel = null;

		// The secondary player is buried when present; otherwise the selected player is.
		Player p = state.SecondaryPlayer == null ? state.SelectedPlayer : state.SecondaryPlayer;
		playerData.AddPlayerToGraveyard(p);
		playerData.ResetProperties();

		if (state.SelectedChallenge != null) {
			GA.API.Design.NewEvent("Game:Challenge:ChallengeFailed:" + (string) state.SelectedChallenge.Info["id"]);
			state.SelectedChallenge = null;
		}
		// Time is floored before logging, so 45.8 s is sent as 45.
		GA.API.Design.NewEvent("Time", Mathf.Floor(state.time));
		// A tie also overwrites the stored best time.
		if (state.time >= state.bestTime) {
			PlayerPrefs.SetFloat("BestTime", state.time);
			state.bestTime = state.time;
		}

		Everyplay.SharedInstance.StopRecording();
		Everyplay.SharedInstance.FaceCamStopSession();

		KongregateHelper kongregate = GameObject.Find("KongregateAPI").GetComponent<KongregateHelper>();
		kongregate.UpdateStat("Best Distance: " + playerData.difficulty, Mathf.RoundToInt(player.distance));

		LabelResultDistance.text = Mathf.RoundToInt(player.distance).ToString() + "M";
		// Shows the previous best, stored under "BestDistance" followed by the difficulty, before
		// it may be updated below.
		LabelResultBestDistance.text = PlayerPrefs.GetInt("BestDistance" + playerData.difficulty).ToString() + "M";

		// Only a strictly greater rounded distance sets a new best, and the new-best panel appears
		// one second later.
		if (Mathf.RoundToInt(player.distance) > PlayerPrefs.GetInt("BestDistance" + playerData.difficulty)) {
			PlayerPrefs.SetInt("BestDistance" + playerData.difficulty, Mathf.RoundToInt(player.distance));
			LabelNewBestDistance.text = Mathf.RoundToInt(player.distance).ToString() + "M";
			StartCoroutine(ShowPanelNewBest());
		}

		playerData.DecreaseAttributesGeneration();
		state.SaveData();

		// Outside arcade mode, the game-over transition plays and the Map loads two seconds later.
		// In arcade mode, both players are cleared and the result panel stays on this scene.
		if (!DictionaryManager.Instance.Get("GameParameters")["data"]["is_arcade_mode"].AsBool) {
			if (transitionGameOver != null) {
				transitionGameOver.SetActive(true);
				transitionGameOver.GetComponent<EMTransition>().Play();
			}
			yield return new WaitForSeconds(2f);
			Application.LoadLevel("Map");
		} else {
			state.SelectedPlayer = null;
			state.SecondaryPlayer = null;
			PanelResult.SetActive(true);
		}
	}

	IEnumerator ShowPanelNewBest() {
		yield return new WaitForSeconds(1f);
		PanelNewBest.SetActive(true);
	}

	public void OnRetryClicked()
	{
		Application.LoadLevel("Game");
	}

	public void OnIncreaseDifficultyClicked() {
		// PlayerData steps the difficulty up by one and returns its name, which is shown in upper
		// case.
		LabelDifficulty.text = playerData.SwitchDifficulty(1).ToUpper();
	}

	public void OnLowerDifficultyClicked() {
		LabelDifficulty.text = playerData.SwitchDifficulty(-1).ToUpper();
	}
}
