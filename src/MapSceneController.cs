/*
 * Drives the map scene. On Start it plays the menu music, then builds or restores the worlds, and
 * dresses each player selector in the first world with that player's animator, trait icons and
 * empty token slots. ShowTokenMenu fills a grid with one icon per token for a chosen slot.
 * SelectToken then shows either a use button, when the player holds that token, or a purchase
 * button with its cash cost. UseToken writes the trait into the slot and the player, and saves.
 * The fields slotSelected, traitSelected and tokenCost carry the choice between these calls, so
 * ShowTokenMenu and SelectToken must run before BuyToken or UseToken.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class MapSceneController : MonoBehaviour
{
	public GameObject TraitIcon;
	public GameObject[] PlayerSelectors;
	public GameObject PlayerInformationPanel;
	public Tooltip tooltip;
	public UILabel LabelPlayerClass;
	public UILabel LabelDescription;
	public UILabel LabelTraitInfo;
	public UIButton ButtonPurchaseTrait;
	public UILabel LabelPurchaseTrait;
	public UILabel LabelPurchaseTraitCost;
	public UIButton ButtonUseToken;
	public UILabel LabelUseToken;
	public GameObject PanelTokens;
	public UIGrid gridTokens;
    public GameObject TraitGrid;
    public PanelCashController panelCashController;
	private PlayerData playerData;
	/// <summary>
	/// The slot picked in ShowTokenMenu; UseToken writes the chosen trait into it.
	/// </summary>
	private TraitSelector slotSelected;
	/// <summary>
	/// The token icon picked in SelectToken; it supplies the trait JSON and token id for BuyToken
	/// and UseToken.
	/// </summary>
	private TraitSelector traitSelected;
	/// <summary>
	/// Cash price worked out in SelectToken and charged by BuyToken; it is set only when the
	/// purchase button is shown.
	/// </summary>
	private int tokenCost;
    /// <summary>
    /// Filled by GenerateWorlds and saved again by UseToken after a trait is added.
    /// </summary>
    private World[] worlds;
    private GameObject[] buttons;


	// Use this for initialization
	public void Start()
	{
		GameStateManager gameStateManager = GameStateManager.GetInstance ();
		// Any failure to load or play the menu clip is swallowed, so the scene still sets up.
		try
		{
			gameStateManager.AudioSource.clip = Resources.Load<AudioClip>("Audio/Music/Menus");
			gameStateManager.AudioSource.Play();
		}
		catch (Exception) { }
        // The token handlers use this field, while GenerateWorlds reads its own copy from the
        // manager.
        playerData = gameStateManager.PlayerData;
		GenerateWorlds();
	}

	public void OnChallengesClicked()
	{
		Application.LoadLevel("ChallengesScene");
	}

	public void OnSettingsClicked()
	{
		Application.LoadLevel("SettingsScene");
	}

	public void OnInventoryClicked()
	{
		Application.LoadLevel("InventoryScene");
	}
        
	public void ShowTokenMenu(TraitSelector slotSelected)
	{
		this.slotSelected = slotSelected;

		PanelTokens.SetActive(true);
		// Queues the old icons for removal before the new ones are added below.
		StartCoroutine (ClearTokens ());

        JSONNode tokenDict = DictionaryManager.Instance.Get("Tokens")["data"];
        JSONNode traitDict = DictionaryManager.Instance.Get("Traits")["data"];

        foreach (JSONNode tokenJSON in tokenDict.Childs)
		{
            // Each token names a trait key, and that trait supplies both the icon and the JSON
            // handed to the selector.
            JSONNode foundTrait = traitDict[(string)tokenJSON["trait"]];
            string iconId = (string)foundTrait["icon"];

			GameObject traitIcon = (GameObject)Instantiate(TraitIcon, Vector3.zero, Quaternion.identity);
            traitIcon.transform.parent = gridTokens.transform;
			// Shrinks the icon to 75% on x and y; the two-argument Vector3 sets z to 0.
			traitIcon.transform.localScale = new Vector3(traitIcon.transform.localScale.x * 0.75f, traitIcon.transform.localScale.y * 0.75f);

			TraitSelector selector = traitIcon.GetComponent<TraitSelector>();
			selector.iconRenderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + iconId);
			// Shows X0 unless the player's token table holds this id; for example, a stored count
			// of 3 shows X3.
			selector.labelQuantity.text = "X0";
            if (playerData.tokens.ContainsKey((string)tokenJSON["id"]))
			{
                selector.labelQuantity.text = "X" + playerData.tokens[(string)tokenJSON["id"]];
			}
            selector.labelQuantity.gameObject.SetActive (true);

			selector.controller = this;
            selector.TraitJSON = foundTrait;
            selector.tokenId = (string)tokenJSON["id"];
		}

		// Repositions for the new icons now; ClearTokens repositions again after its wait, once
		// the old icons are gone.
		gridTokens.Reposition ();
	}

	public void HideTokenMenu()
	{
		PanelTokens.SetActive(false);
		tooltip.gameObject.SetActive (false);
	}

	public void SelectToken(TraitSelector selector)
	{
		// Both buttons are hidden first, so only the one chosen below is shown.
		ButtonUseToken.gameObject.SetActive (false);
		ButtonPurchaseTrait.gameObject.SetActive(false);

		traitSelected = selector;

        LabelTraitInfo.text = (string)selector.TraitJSON["name"] + ": " + (string)selector.TraitJSON["description"]["en"];

		/// Select different color
		foreach (Transform child in gridTokens.transform)
		{
			// Every grid child is expected to carry a SpriteRenderer; all of them reset to white
			// before the chosen one turns green.
			child.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
		}
		selector.GetComponent<SpriteRenderer>().color = Color.green;

        // The count is looked up by tokenId, the id that buying and using spend.
        if (playerData.tokens.ContainsKey(selector.tokenId) && (int)playerData.tokens[selector.tokenId] > 0)
		{
            LabelUseToken.text = "Add " + (string)selector.TraitJSON["name"];
			ButtonUseToken.gameObject.SetActive (true);
		}
		else
		{
            LabelPurchaseTrait.text = "Add " + (string)selector.TraitJSON["name"];
			ButtonPurchaseTrait.gameObject.SetActive(true);

            JSONNode tokens = DictionaryManager.Instance.Get("Tokens")["data"];
            JSONNode gameParams = DictionaryManager.Instance.Get("GameParameters")["data"];

            // The cost is the token's cost times cash_per_dollar, rounded. For example, 0.99 at
            // 100 cash per dollar gives 99.
            tokenCost = Mathf.RoundToInt(tokens[traitSelected.tokenId]["cost"].AsFloat * gameParams["cash_per_dollar"].AsFloat);
            LabelPurchaseTraitCost.text = tokenCost.ToString();
		}
	}

	public void BuyToken()
	{
		// Purchase charges tokenCost from the last SelectToken. Only on success does the cash
		// label refresh and one token get granted before UseToken runs.
		if (playerData.Purchase(tokenCost))
		{
            panelCashController.UpdateCash();
			playerData.UpdateToken (traitSelected.tokenId, 1);
			UseToken ();
		}
	}

	/// <summary>
	/// Puts the selected trait into the selected empty slot; its properties are applied, the token
	/// count drops and data is saved only when the player lacks that trait.
	/// </summary>
	public void UseToken()
	{
        // The slot's icon, trait and token id are replaced even when the player already has the
        // trait; only the block below is skipped in that case.
        slotSelected.iconRenderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string)traitSelected.TraitJSON["icon"]);
        slotSelected.TraitJSON = traitSelected.TraitJSON;
		slotSelected.tokenId = traitSelected.tokenId;
        if (!slotSelected.player.Traits.ContainsKey((string)traitSelected.TraitJSON["id"]))
		{
            playerData.UpdateProperties(traitSelected.TraitJSON["properties"], "trait");
            slotSelected.player.Traits.Add((string)traitSelected.TraitJSON["id"], traitSelected.TraitJSON);
			playerData.UpdateToken (traitSelected.tokenId, -1);
            GA.API.Design.NewEvent("Game:Map:UseToken" + (string)traitSelected.TraitJSON["id"]);
			playerData.Save("player1");
            // The slot's player was taken from worlds[0].Players in GenerateWorlds, and the worlds
            // are saved right after its trait table changes.
            GameStateManager.GetInstance().SaveWorlds(worlds);

            JSONNode propertiesDict = DictionaryManager.Instance.Get("Properties")["data"];
            // Only the new trait's scale is applied to the size shown, so it compounds with the
            // traits already there as on load; within the trait the last scale property wins.
            Vector3 prevSelectorSize = slotSelected.playerSelector.transform.localScale;
            foreach (DictionaryEntry traitEntry in slotSelected.player.Traits)
            {
                if ((string)traitEntry.Key != (string)traitSelected.TraitJSON["id"])
                {
                    continue;
                }
                JSONNode traitProp = (JSONNode)traitEntry.Value;
                foreach (JSONNode property in traitProp["properties"].Childs)
                {
                    JSONNode attribute = propertiesDict[(string)property["id"]]["attribute"];
                    // For example, level 2 with a percentPerLevel of 0.1 gives 0.2, so a uniform
                    // scale multiplies the saved size by 1.2.
                    float percentPerLevel = property["level"].AsFloat * attribute["percentPerLevel"].AsFloat;
                    if ((string)attribute["id"] == "scale" && (string)attribute["type"] == "all")
                    {
                        float scaleAll = 1.0f + percentPerLevel;
                        slotSelected.playerSelector.transform.localScale = new Vector3(prevSelectorSize.x * scaleAll, prevSelectorSize.y * scaleAll, prevSelectorSize.z * scaleAll);
                    }
                    else if ((string)attribute["id"] == "scale" && (string)attribute["type"] == "y")
                    {
                        float scaleY = 1.0f + percentPerLevel;
                        slotSelected.playerSelector.transform.localScale = new Vector3(prevSelectorSize.x, prevSelectorSize.y * scaleY, prevSelectorSize.z);
                    }
                }
            }
		}

		// The menu closes on both paths, whether or not the trait was new.
		HideTokenMenu ();
	}

    IEnumerator ClearTokens()
    {
		foreach (Transform child in gridTokens.transform)
		{
			Destroy (child.gameObject);
		}
		// Destroy takes effect only at the end of the frame, so the grid waits 0.1 seconds before
		// repositioning without the old icons.
		yield return new WaitForSeconds (0.1f);

		gridTokens.Reposition ();
    }

	public void ShowTraitTooltip (JSONNode traitJSON, Vector3 selectorPos)
	{
        GA.API.Design.NewEvent("Game:Map:TraitClicked:" + (string)traitJSON["id"]);
		tooltip.gameObject.SetActive (true);
        tooltip.LabelTooltip.text = (string)traitJSON["name"] + ": " + (string)traitJSON["description"]["en"];
		// Places the tooltip 0.62 to the right of the selector and 0.1 below it in world units; z
		// becomes 0.
		tooltip.transform.position = new Vector3 (selectorPos.x + 0.62f, selectorPos.y - 0.1f);
	}

	public void HidePlayerInformation ()
	{
		PlayerInformationPanel.SetActive (false);
	}

	public void SelectPlayer()
	{
		PlayerPrefs.DeleteKey ("player1_worlds");

        Player selectedPlayer = GameStateManager.GetInstance().SelectedPlayer;

        GA.API.Design.NewEvent("Game:Map:SelectedSharkClass" + selectedPlayer.Id);

        // Logs one design event for each trait of the chosen player, keyed by the trait's id.
        foreach (DictionaryEntry traitEntry in selectedPlayer.Traits)
        {
            JSONNode traitProp = (JSONNode)traitEntry.Value;
            GA.API.Design.NewEvent("Game:Map:SelectedTrait:" + (string)traitProp["id"]);
        }

        Application.LoadLevel("Game");
	}
        
	/// <summary>
	/// Loads saved worlds. When none exist, it creates one empty World per entry in the Worlds data
	/// and fills the first with the configured number of players. It then binds each player of
	/// worlds[0] to the selector at the same index, and saves the worlds in either case.
	/// </summary>
	private World[] GenerateWorlds()
    {
        GameStateManager gameState = GameStateManager.GetInstance();
        PlayerData playerData = gameState.PlayerData;
        JSONNode gameParams = DictionaryManager.Instance.Get("GameParameters")["data"];
        JSONNode playerPropDict = DictionaryManager.Instance.Get("Properties")["data"];
        worlds = gameState.LoadWorlds();

        int i = 0;
        if (worlds == null)
        {
            JSONNode worldsDict = DictionaryManager.Instance.Get("Worlds")["data"];
            // With an empty Worlds set, the worlds[0] accesses below would be out of range.
            worlds = new World[worldsDict.Count];

            int iWorlds = 0;
            foreach (JSONNode world in worldsDict.Childs)
            {
                Debug.Log(world);
                worlds[iWorlds] = new World ();
                iWorlds++;
            }

            i = 0;
            for (; i < gameParams["num_players_to_generate_per_life"].AsInt; i++)
            {
                // The clone attribute is a fraction turned into a whole percent. For example, 0.25
                // gives 25, so rolls 0 to 24 out of 0 to 99 reuse the selected player, and only
                // for the first slot.
                int clonePercent = Mathf.RoundToInt(playerData.GetAttributeValue("clone") * 100.0f);
                int randVal = UnityEngine.Random.Range(0, 100);

                Player player;

                // The player has a chance to appear in the upcoming round depending on their clone level.
                if (i == 0 && randVal < clonePercent && gameState.SelectedPlayer != null)
                {
                    player = gameState.SelectedPlayer;
                }
                else
                {
                    player = PlayerFactory.GeneratePlayer();
                }

                // Every generated player goes into worlds[0]; the other worlds stay empty.
                worlds[0].AddPlayer(player);
            }
        }

        i = 0;
        // The index i walks PlayerSelectors in step with the players, so worlds[0] must hold no
        // more players than there are selectors.
        foreach (Player player in worlds[0].Players)
        {
            PlayerSelectors[i].GetComponent<PlayerSelector>().SetPlayer(player);
			PlayerSelectors[i].GetComponent<PlayerSelector>().SetMapSceneController(this);
            PlayerSelectors[i].GetComponent<PlayerSelector>().SetGlow();
             
            Animator animator = PlayerSelectors[i].GetComponent<Animator>();
            animator.name = (string)player.ClassProperties["animator"];
            // Each selector gets its own controller instance loaded from Animations/ by the
            // class's animator name. Speed starts at 0.75 and xSpeed properties raise it below.
            RuntimeAnimatorController rac = (RuntimeAnimatorController)Instantiate(Resources.Load ("Animations/" + (string)player.ClassProperties["animator"]));
            animator.runtimeAnimatorController = rac;
            animator.speed = 0.75f;

            // Remembers the last icon placed, so each next icon, whether a trait or an empty slot,
            // sits 1.0 further right. The first one goes at (-1.0, -1.4).
            Transform previousLocalTransform = null;
            foreach (DictionaryEntry traitEntry in player.Traits)
            {
                JSONNode traitProp = (JSONNode)traitEntry.Value;
                GameObject traitIcon = (GameObject)Instantiate(TraitIcon, Vector3.zero, Quaternion.identity);
                traitIcon.GetComponent<TraitSelector>().iconRenderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string)traitProp["icon"]);
                traitIcon.GetComponent<TraitSelector>().TraitJSON = traitProp;
                traitIcon.GetComponent<TraitSelector>().player = player;
                traitIcon.GetComponent<TraitSelector>().controller = this;
                traitIcon.GetComponent<TraitSelector>().playerSelector = PlayerSelectors[i];
                traitIcon.transform.parent = PlayerSelectors[i].transform;

                // Icons are shrunk by a factor of 2.2 on x and y, as children of the selector.
                traitIcon.transform.localScale = new Vector3(traitIcon.transform.localScale.x / 2.2f, traitIcon.transform.localScale.y / 2.2f);
                if (previousLocalTransform == null)
                {
                    traitIcon.transform.localPosition = new Vector3(-1.0f, -1.4f);
                }
                else
                {
                    traitIcon.transform.localPosition = new Vector3(previousLocalTransform.localPosition.x + 1.0f, -1.4f);
                }

                previousLocalTransform = traitIcon.transform;

                // The base size is read again for each trait, so scales from different traits
                // compound. For example, two traits at 1.2 each give 1.44.
                Vector3 prevSelectorSize = PlayerSelectors[i].transform.localScale;

                foreach(JSONNode property in traitProp["properties"].Childs)
                {
                    JSONNode attribute = playerPropDict[(string)property["id"]]["attribute"];
                    float percentPerLevel = property["level"].AsFloat * attribute["percentPerLevel"].AsFloat;
                    if ((string)attribute["id"] == "scale" && (string)attribute["type"] == "all")
                    {
                        float scaleAll = 1.0f + percentPerLevel;
                        PlayerSelectors[i].transform.localScale = new Vector3(prevSelectorSize.x * scaleAll, prevSelectorSize.y * scaleAll, prevSelectorSize.z * scaleAll);
                    }
                    else if ((string)attribute["id"] == "scale" && (string)attribute["type"] == "y")
                    {
                        float scaleY = 1.0f + percentPerLevel;
                        PlayerSelectors[i].transform.localScale = new Vector3(prevSelectorSize.x, prevSelectorSize.y * scaleY, prevSelectorSize.z);
                    }
                    else if ((string)attribute["id"] == "xSpeed")
                    {
                        // Speed grows by its current value times the percent. For example, 0.75
                        // with 0.2 becomes 0.9, and several xSpeed properties compound.
                        animator.speed += (animator.speed * percentPerLevel);
                    }
                }
            }

            JSONNode gameParametersDict = DictionaryManager.Instance.Get("GameParameters")["data"];
            if (player.Traits.Count < gameParametersDict["num_traits_per_player_max"].AsInt)
            {
                // Fills the gap up to num_traits_per_player_max. For example, a max of 3 with 1
                // trait adds 2 empty slots; none are added when the traits meet or exceed the max.
                int tokenOpenings = gameParametersDict["num_traits_per_player_max"].AsInt - player.Traits.Count;
                for (int iTokens = 0; iTokens < tokenOpenings; iTokens++)
                {
                    GameObject newToken = (GameObject)Instantiate(TraitIcon, Vector3.zero, Quaternion.identity);
                    newToken.transform.parent = PlayerSelectors[i].transform;

                    newToken.transform.localScale = new Vector3(newToken.transform.localScale.x / 2.2f, newToken.transform.localScale.y / 2.2f);
                    if (previousLocalTransform == null)
                    {
                        newToken.transform.localPosition = new Vector3(-1.0f, -1.4f);
                    }
                    else
                    {
                        newToken.transform.localPosition = new Vector3(previousLocalTransform.localPosition.x + 1.0f, -1.4f);
                    }

                    // Empty slots get no TraitJSON or tokenId; UseToken sets both when a token is
                    // placed in one.
                    newToken.GetComponent<TraitSelector>().controller = this;
                    newToken.GetComponent<TraitSelector>().player = player;
                    newToken.GetComponent<TraitSelector>().playerSelector = PlayerSelectors[i];
                    previousLocalTransform = newToken.transform;
                }
            }
            i++;
        }

        // The worlds are saved even when they were just loaded unchanged.
        gameState.SaveWorlds(worlds);

        return worlds;
    }
}
