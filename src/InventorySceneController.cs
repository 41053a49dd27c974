/*
 * Drives the post-run upgrade screen. Start loads the player's data and the game's JSON tables,
 * then fills a grid with icons for evolutions, perks or tokens through the Show coroutines. Each
 * icon is given this controller and its entry. Opening a popup stores the chosen entry, its icon
 * selector and a computed cost in fields that Evolve, PurchasePerk and PurchaseToken later read,
 * so a popup of the matching kind must be opened before its action button is used. Cash labels are
 * refreshed after changes, and purchases are saved through the game state manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventorySceneController : MonoBehaviour {
		public UILabel labelCash;
		public UILabel labelPremiumCash;
		public GameObject TabPerks;
		public PanelSharkController panelSharkController;
		public UIGrid grid;
		public GameObject PanelEvolutionInfo;
		public GameObject UIButtonPrefab;
		public GameObject iconPrefab;
		public UILabel[] EvolutionTypeLabels;
		public UILabel EvolutionProgressLabel;
		public UI2DSprite EvolutionInfoIcon;
		public SpriteRenderer EvolutionInfoIconForeground;
		
		public UI2DSprite EvolutionInfoPurchaseIcon;
		public SpriteRenderer EvolutionInfoPurchaseIconForeground;
		public UI2DSprite PerkInfoPurchaseIcon;
		public SpriteRenderer PerkInfoPurchaseIconForeground;
		public UI2DSprite TokenInfoPurchaseIcon;
		public SpriteRenderer TokenInfoPurchaseIconForeground;
		
		public UILabel EvolutionInfoType;
		public UILabel EvolutionInfoName;
		public UILabel EvolutionInfoDescription;
		public UILabel EvolutionInfoLevel;
		public UILabel EvolutionInfoNextLevel;
		public UILabel TokenInfoNextLevel;
		public UILabel EvolutionInfoCurrentLevel;
		public UILabel EvolutionInfoUpgradeCost;
		public UILabel PerkInfoUpgradeCost;
		public UILabel PerkInfoNextLevel;
		public UILabel TokenInfoUpgradeCost;
		public GameObject EvolutionInfoUpgradeButton;
		public GameObject ButtonPurchasePerk;
		public GameObject ButtonPurchaseToken;
		
		/// <summary>
		/// Set by the matching Open...Popup method and read by Evolve, PurchasePerk or
		/// PurchaseToken; each stays null until its popup has been opened once.
		/// </summary>
		private JSONNode selectedEvolution = null;
		private JSONNode selectedPerk = null;
		private JSONNode selectedToken = null;
		
		/// <summary>
		/// The grid icon behind the open popup, kept so its level or quantity label can be updated
		/// after a purchase or evolve.
		/// </summary>
		private PropertyIconSelector currentSelector;
		
		private PlayerData playerData;
		/// <summary>
		/// Cost worked out by the most recently opened popup; Evolve charges this value, so it must
		/// come from OpenEvolutionPopup for the same entry.
		/// </summary>
		private int upgradeCost;
		
		/// <summary>
		/// Each holds the "data" node of its dictionary, filled once in Start before any grid is
		/// built.
		/// </summary>
		private JSONNode parameters;
		private JSONNode evolutions;
		private JSONNode perks;
		private JSONNode properties;
		private JSONNode tokens;
		private JSONNode traits;
		
		private void Awake() {
			
		}
		
		
		// Use this for initialization
		void Start () {
				GameStateManager gameStateManager = GameStateManager.GetInstance();
				// A missing or failing music clip only logs its message; the rest of Start still
				// runs.
				try {
					gameStateManager.AudioSource.clip = Resources.Load<AudioClip>("Audio/Music/Heaven");
					gameStateManager.AudioSource.Play();
				} catch (System.Exception e) {
						Debug.Log(e.Message);
				}
				playerData = gameStateManager.PlayerData;
				// The progress fraction is shown as a whole percent, for example 0.456 becomes
				// 46%.
				EvolutionProgressLabel.text = "Evolution Progress: " + Mathf.RoundToInt(playerData.GetEvolutionProgress() * 100) + "%";
				// Adds the rounded run time to the running total of seconds.
				gameStateManager.secondsTotal += Mathf.RoundToInt(gameStateManager.time);
				
				parameters 			= SingletonMonoBehaviour<DictionaryManager>.Instance.Get("GameParameters")["data"];
				perks 					= SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Perks")["data"];
				evolutions 			= SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Evolutions")["data"];
				properties 			= SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Properties")["data"];
				tokens 					= SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Tokens")["data"];
				traits 					= SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Traits")["data"];
				

				// Recording is wrapped up only where Everyplay is supported: a thumbnail is taken
				// now and EndRecording stops the capture two seconds later.
				if (Everyplay.SharedInstance.IsSupported()) {
					// Set the everyplay API's event handler
					Everyplay.SharedInstance.UploadDidComplete += HandleUploadDidComplete;
					Everyplay.SharedInstance.TakeThumbnail();
					
					StartCoroutine (EndRecording());
				}
				
				labelCash.text = playerData.cash.ToString();
				labelPremiumCash.text = playerData.premiumCash.ToString();
				
				// Evolutions of type "normal" are the first tab shown.
				StartCoroutine(ShowEvolutions("normal"));
		}
		
		/// <summary>
		/// Rebuilds the grid with one icon per evolution the player can see, and hides the shark
		/// panel and the info popup.
		/// </summary>
		public IEnumerator ShowEvolutions(string evolutionType) {
				grid.gameObject.SetActive(true);
				panelSharkController.gameObject.SetActive(false);
				
				GA.API.Design.NewEvent("Game:Evolution:ShowEvolutions:" + evolutionType);
				
				// Unity destroys objects at the end of the frame, so the short wait below lets the
				// old icons go before the grid repositions.
				foreach (Transform child in grid.transform) {
						GameObject.Destroy(child.gameObject);
				}
				
				// Hack to get around the reposition not working properly
				yield return new WaitForSeconds(0.01f);
				
				grid.Reposition();
				
				foreach (JSONNode evolution in evolutions.Childs) {
						// An evolution tied to a "paper" is listed only when the player owns that
						// paper; entries with no paper are always listed.
						if ((evolution["paper"] != null) && !playerData.papers.ContainsKey((string) evolution["paper"])) {
							continue;
						}
						
						// Setting the parent keeps the world scale, so the local scale is reset to
						// one to match the grid.
						GameObject button = (GameObject) GameObject.Instantiate (iconPrefab, Vector3.zero, Quaternion.identity);
						button.transform.parent = grid.transform;
						button.transform.localScale = new Vector3(1, 1);
						PropertyIconSelector iconSelector = button.GetComponent<PropertyIconSelector>();
						// The label shows the player's current level for this evolution, e.g.
						// "Evo: 3".
						iconSelector.labelLevel.text = "Evo: " + playerData.GetEvolutionLevel((string) evolution["id"]).ToString();
						iconSelector.Controller = this;
						iconSelector.data = evolution;
						iconSelector.dataType = "evolution";
						iconSelector.iconRenderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) evolution["icon"]);
						button.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Sprites/Icons/" + (string) evolution["bgIcon"]);
						iconSelector.DisplayXMark();
				}
				
				grid.Reposition();
				PanelEvolutionInfo.gameObject.SetActive(false);
		}
		
		private void HandleUploadDidComplete(int videoId) {
		}
		
		/// <summary>
		/// Removes the upload handler added in Start so the Everyplay instance stops calling into
		/// this destroyed object.
		/// </summary>
		private void OnDestroy() {
				Everyplay.SharedInstance.UploadDidComplete -= HandleUploadDidComplete;
		}
		
		/// <summary>
		/// Waits two seconds, then stops the Everyplay recording and the face-cam session.
		/// </summary>
		private IEnumerator EndRecording() {
				yield return new WaitForSeconds(2.0f);

				Everyplay.SharedInstance.StopRecording();

				Everyplay.SharedInstance.FaceCamStopSession();
		}
		
		/// <summary>
		/// Cost grows with the player's current level: a base, a linear step of half the base per
		/// level, and an exponential term scaled by level. For example, with usefulness 100,
		/// cash_gained_per_session 1000, max_evolution_level 10 and maxLevel 5 at level 2: base
		/// 1100/20 = 55, step 27.5, factor 1.205, base value 1 + 100000/10000 = 11, giving 55 + 55
		/// + 11*2*e^1.205 ≈ 183.
		/// </summary>
		public int GetUpgradeCost(JSONNode evolution) {
				int currentLevel = playerData.GetEvolutionLevel((string) evolution["id"]);
				
				JSONNode parameters 				= SingletonMonoBehaviour<DictionaryManager>.Instance.Get("GameParameters")["data"];
				int cashPerSessionAverage 	= parameters["cash_gained_per_session"].AsInt;
				
				int usefulness 							= evolution["usefulness"].AsInt;
				// The sum is divided as integers, so the fraction is dropped before rounding;
				// 1119/20 gives 55, not 55.95.
				float minCost 							= Mathf.RoundToInt((usefulness + cashPerSessionAverage) / 20);
				float linearPriceIncrement 	= minCost / 2;
				
				// Evolutions whose maxLevel is below the global maximum get a slightly larger
				// exponent.
				float exponentialFactor 		= 1.2f + ((parameters["max_evolution_level"].AsInt - evolution["maxLevel"].AsInt) / (float) cashPerSessionAverage);
				
				// This is integer division again, so the product must reach 10000 before the base
				// rises above one.
				int exponentialBaseValue 		= (int) (1 + (cashPerSessionAverage * usefulness) / 10000);
			
				return (int) Mathf.Round(minCost + (linearPriceIncrement * currentLevel) + (exponentialBaseValue * currentLevel * Mathf.Exp(exponentialFactor)));
		}
		
		/// <summary>
		/// Closing the popup shows the grid again and refreshes both balances in case a purchase
		/// changed them.
		/// </summary>
		public void CloseEvolutionPopup() {
			PanelEvolutionInfo.SetActive(false);
			grid.gameObject.SetActive(true);
			labelCash.text = playerData.cash.ToString();
			labelPremiumCash.text = playerData.premiumCash.ToString();
		}
		
		/// <summary>
		/// Needs OpenEvolutionPopup to have set selectedEvolution and upgradeCost; at maxLevel
		/// nothing happens.
		/// </summary>
		public void Evolve() {
				int currentLevel = playerData.GetEvolutionLevel((string) selectedEvolution["id"]);

				if (currentLevel < selectedEvolution["maxLevel"].AsInt) {
						playerData.Evolve((string) selectedEvolution["id"], upgradeCost);
						GameStateManager.GetInstance().SaveData();
						// Reopening the popup redraws the new level, recomputes the next cost and
						// updates the grid icon's label.
						OpenEvolutionPopup(selectedEvolution, currentSelector);
					
						GA.API.Design.NewEvent("Game:Evolution:Evolve:" + (string) selectedEvolution["id"], playerData.GetEvolutionLevel((string) selectedEvolution["id"]));
				}
		}
		
		/// <summary>
		/// Same rebuild as ShowEvolutions, but it lists every perk with no ownership check.
		/// </summary>
		public IEnumerator ShowPerks() {
				grid.gameObject.SetActive(true);
				panelSharkController.gameObject.SetActive(false);

				GA.API.Design.NewEvent("Game:Evolution:ShowPerks");

				foreach (Transform child in grid.transform) {
						GameObject.Destroy(child.gameObject);
				}
				
				// Hack to get around the reposition not working properly
				yield return new WaitForSeconds(0.01f);
				
				grid.Reposition();
				
				foreach (JSONNode perk in perks.Childs) {
						GameObject button = (GameObject) GameObject.Instantiate (iconPrefab, Vector3.zero, Quaternion.identity);
						button.transform.parent = grid.transform;
						button.transform.localScale = new Vector3(1, 1);
						PropertyIconSelector iconSelector = button.GetComponent<PropertyIconSelector>();
						
						// Each pass overwrites the label, so the level of the last property is
						// what shows.
						foreach (JSONNode property in perk["properties"].Childs) {
								iconSelector.labelLevel.text = property["level"];				
						}
						
						iconSelector.Controller = this;
						iconSelector.data = perk;
						iconSelector.dataType = "perk";
						iconSelector.iconRenderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) perk["icon"]);
						button.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Sprites/Icons/" + (string) perk["bgIcon"]);
						
				}
				
				grid.Reposition();
				PanelEvolutionInfo.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Lists every token with the quantity the player owns, e.g. "X2".
		/// </summary>
		public IEnumerator ShowTokens() {
				grid.gameObject.SetActive(true);
				panelSharkController.gameObject.SetActive(false);

				GA.API.Design.NewEvent("Game:Evolution:ShowTokens");

				foreach (Transform child in grid.transform) {
						GameObject.Destroy(child.gameObject);
				}
				
				// Hack to get around the reposition not working properly
				yield return new WaitForSeconds(0.01f);
				
				grid.Reposition();
				
				foreach (JSONNode token in tokens.Childs) {
						GameObject button = (GameObject) GameObject.Instantiate (iconPrefab, Vector3.zero, Quaternion.identity);
						button.transform.parent = grid.transform;
						button.transform.localScale = new Vector3(1, 1);
						PropertyIconSelector iconSelector = button.GetComponent<PropertyIconSelector>();
						
						iconSelector.labelLevel.text = "X" + playerData.GetTokenQuantity((string) token["id"]);
						iconSelector.Controller = this;
						iconSelector.data = token;
						iconSelector.dataType = "token";
						// Tokens have no icons of their own; both sprites come from the trait the
						// token points to.
						iconSelector.iconRenderer.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) traits[(string) token["trait"]]["icon"]);
						button.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("Sprites/Icons/" + (string) traits[(string) token["trait"]]["bgIcon"]);		
				}
				
				grid.Reposition();
				PanelEvolutionInfo.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Fills the shared info panel for an evolution and shows only the upgrade button, storing
		/// the entry, selector and cost that Evolve uses.
		/// </summary>
		public void OpenEvolutionPopup(JSONNode data, PropertyIconSelector selector) {
				GA.API.Design.NewEvent("Game:Evolution:ShowEvolution:" + (string) data["id"]);

				currentSelector = selector;
				selectedEvolution = data;
				PanelEvolutionInfo.SetActive(true);
				EvolutionInfoUpgradeButton.SetActive(true);
				ButtonPurchasePerk.SetActive(false);
				ButtonPurchaseToken.SetActive(false);
				int level = playerData.GetEvolutionLevel((string) data["id"]);
				EvolutionInfoType.text = "Evolution";
				EvolutionInfoName.text = data["name"];
				EvolutionInfoLevel.text = "Evo: " + level;
				// Keeps the grid icon's label in step with the popup.
				selector.labelLevel.text = EvolutionInfoLevel.text;
				EvolutionInfoDescription.text = data["description"]["en"];
				EvolutionInfoIcon.sprite2D = Resources.Load<Sprite>("Sprites/Icons/" + (string) data["bgIcon"]);
				EvolutionInfoPurchaseIcon.sprite2D = EvolutionInfoIcon.sprite2D;
				EvolutionInfoIconForeground.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) data["icon"]);
				EvolutionInfoPurchaseIconForeground.sprite = EvolutionInfoIconForeground.sprite;
				
				// The effect now and at the next level, from the first property.
				foreach (JSONNode iProperty in data["properties"].Childs) {
						JSONNode attribute = properties[(string) iProperty["id"]]["attribute"];
						
						// A per-level percent is multiplied by the level, e.g. 0.05 at level 3
						// shows 15% now and 20% next; a per-level amount is shown as a plain
						// product.
						if (attribute["percentPerLevel"] != null) {
								EvolutionInfoCurrentLevel.text = Mathf.Round(attribute["percentPerLevel"].AsFloat * level * 100) + "%";
								EvolutionInfoNextLevel.text = Mathf.Round(attribute["percentPerLevel"].AsFloat * (level + 1) * 100) + "%";
						} else if (attribute["amountPerLevel"] != null) {
								EvolutionInfoCurrentLevel.text = (attribute["amountPerLevel"].AsInt * level).ToString();
								EvolutionInfoNextLevel.text = (attribute["amountPerLevel"].AsInt * (level + 1)).ToString();
						}
						
						break;
				}
				
				upgradeCost = GetUpgradeCost(data);
				EvolutionInfoUpgradeCost.text = upgradeCost.ToString() + " x";
				
				labelCash.text = playerData.cash.ToString();
				labelPremiumCash.text = playerData.premiumCash.ToString();
		}
		
		/// <summary>
		/// Sets up the same panel for a perk: only the perk purchase button shows, and the level
		/// labels are copied from the icon, which ShowPerks filled with a property level.
		/// </summary>
		public void OpenPerkPopup(JSONNode data, PropertyIconSelector selector) {
				GA.API.Design.NewEvent("Game:Evolution:ShowPerk" + (string) data["id"]);

				currentSelector = selector;
				selectedPerk = data;
				PanelEvolutionInfo.SetActive(true);
				EvolutionInfoUpgradeButton.SetActive(false);
				ButtonPurchaseToken.SetActive(false);
				ButtonPurchasePerk.SetActive(true);
				EvolutionInfoType.text = "1-Time Perk";
				EvolutionInfoName.text = data["name"];
				EvolutionInfoLevel.text = selector.labelLevel.text;
				PerkInfoNextLevel.text = selector.labelLevel.text;
				EvolutionInfoDescription.text = data["description"]["en"];
				EvolutionInfoIcon.sprite2D = Resources.Load<Sprite>("Sprites/Icons/" + (string) data["bgIcon"]);
				PerkInfoPurchaseIcon.sprite2D = EvolutionInfoIcon.sprite2D;
				EvolutionInfoIconForeground.sprite 
					= Resources.Load<Sprite>("Sprites/Icons/" + (string) data["icon"]);
				PerkInfoPurchaseIconForeground.sprite = EvolutionInfoIconForeground.sprite;
				
				string property;
				
				foreach (JSONNode iProperty in data["properties"].Childs) {
						property = (string) iProperty["id"];

						float percentIncrease = 0;
						
						// As with evolutions, only the first property counts, here scaled by the
						// level stored in the perk itself, e.g. 0.1 at level 2 shows 20%.
						if (properties[property]["attribute"]["percentPerLevel"] != null) {
								percentIncrease = properties[property]["attribute"]["percentPerLevel"].AsFloat;
								EvolutionInfoCurrentLevel.text =  Mathf.Round(percentIncrease * iProperty["level"].AsInt * 100) + "%";
						} else if (properties[property]["attribute"]["amountPerLevel"] != null) {
								EvolutionInfoCurrentLevel.text = (properties[property]["attribute"]["amountPerLevel"].AsInt * iProperty["level"].AsInt).ToString();
						}				
					
						break;
				}
				
				// Perk costs are in dollars turned into in-game cash, e.g. 0.99 with
				// cash_per_dollar 100 gives 99.
				upgradeCost = Mathf.RoundToInt(data["cost"].AsFloat * parameters["cash_per_dollar"].AsFloat);
				PerkInfoUpgradeCost.text = upgradeCost.ToString() + " x";
				
				labelCash.text = playerData.cash.ToString();
				labelPremiumCash.text = playerData.premiumCash.ToString();
		}
		
		
		/// <summary>
		/// Sets up the same panel for a token, with name, description and icons taken from its
		/// trait and the owned quantity as the level.
		/// </summary>
		public void OpenTokenPopup(JSONNode data, PropertyIconSelector selector) {
				GA.API.Design.NewEvent("Game:Evolution:ShowToken:" + (string) data["id"]);
		
				currentSelector = selector;
				selectedToken = data;
				EvolutionInfoUpgradeButton.SetActive(false);
				ButtonPurchasePerk.SetActive(false);
				ButtonPurchaseToken.SetActive(true);
				PanelEvolutionInfo.SetActive(true);
				EvolutionInfoType.text = "Trait Token";
				EvolutionInfoName.text = traits[(string) data["trait"]]["name"];
				EvolutionInfoLevel.text = "X" + playerData.GetTokenQuantity((string) data["id"]);
				selector.labelLevel.text = "X" + playerData.GetTokenQuantity((string) data["id"]);
				// The next level is simply one more token than owned.
				TokenInfoNextLevel.text = "X" + (playerData.GetTokenQuantity((string) data["id"]) + 1);
				EvolutionInfoDescription.text = traits[(string) data["trait"]]["description"]["en"];
				EvolutionInfoIcon.sprite2D = Resources.Load<Sprite>("Sprites/Icons/" + (string) traits[(string) data["trait"]]["bgIcon"]);
				TokenInfoPurchaseIcon.sprite2D = EvolutionInfoIcon.sprite2D;
				EvolutionInfoIconForeground.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) traits[(string) data["trait"]]["icon"]);
				TokenInfoPurchaseIconForeground.sprite = Resources.Load<Sprite>("Sprites/Icons/" + (string) traits[(string) data["trait"]]["icon"]);
		
				// Tokens have no effect value, so the current-level text left by another popup is
				// cleared.
				EvolutionInfoCurrentLevel.text = string.Empty;
		
				upgradeCost = Mathf.RoundToInt(data["cost"].AsFloat * parameters["cash_per_dollar"].AsFloat);
				TokenInfoUpgradeCost.text = upgradeCost.ToString() + " x";
				
				labelCash.text = playerData.cash.ToString();
				labelPremiumCash.text = playerData.premiumCash.ToString();
		}
		
		/// <summary>
		/// Requires OpenPerkPopup first; the cost is recomputed with the same formula rather than
		/// read from upgradeCost.
		/// </summary>
		public void PurchasePerk() {
				JSONNode perk = selectedPerk;
				int cost = Mathf.RoundToInt(perk["cost"].AsFloat * parameters["cash_per_dollar"].AsFloat);
				
				// When Purchase returns false, no state or label changes.
				if (playerData.Purchase(cost)) {
						labelCash.text = playerData.cash.ToString();
						labelPremiumCash.text = playerData.premiumCash.ToString();
						
						// Applies the perk's properties, closes the popup and perk tab, records
						// the perk, saves and returns to the evolution grid.
						playerData.UpdateProperties(perk["properties"], "perk");
						
						PanelEvolutionInfo.gameObject.SetActive(false);
						TabPerks.SetActive(false);
						playerData.perk = (string) perk["id"];
				
						GA.API.Design.NewEvent("Game:Evolution:PurchasePerk:" + playerData.perk);
						
						GameStateManager.GetInstance().SaveData();
					
						StartCoroutine(ShowEvolutions("normal"));
				}
		}
		
		/// <summary>
		/// Requires OpenTokenPopup first; unlike a perk, the popup stays open and its labels and
		/// the grid icon show the new quantity.
		/// </summary>
		public void PurchaseToken() {
				JSONNode token = selectedToken;
				int cost = Mathf.RoundToInt(token["cost"].AsFloat * parameters["cash_per_dollar"].AsFloat);
				
				if (playerData.Purchase(cost)) {
						labelCash.text = playerData.cash.ToString();
						labelPremiumCash.text = playerData.premiumCash.ToString();
						
						playerData.UpdateToken((string) token["id"]);
				
						GA.API.Design.NewEvent("Game:Evolution:PurchaseToken:" + (string) token["id"]);
				
						int currentQuantity = playerData.GetTokenQuantity((string) token["id"]);
						EvolutionInfoLevel.text = "X" + currentQuantity;
						currentSelector.labelLevel.text = "X" + currentQuantity;
						TokenInfoNextLevel.text = "X" + (currentQuantity + 1);
						
						GameStateManager.GetInstance().SaveData();
				}
		}
		
		public void OnBuyMoreClicked() {
			GA.API.Design.NewEvent("Game:Evolution:BuyMoreClicked:");
			// Adds cash_per_dollar to premium cash, then rebuilds the evolution grid.
			playerData.AddCurrency("premiumCash", (SingletonMonoBehaviour<DictionaryManager>.Instance.Get("GameParameters")["data"])["cash_per_dollar"].AsInt);
			labelPremiumCash.text = playerData.premiumCash.ToString();
			StartCoroutine(ShowEvolutions("normal"));
		}
		
		public void OnRestartClicked() {
			Application.LoadLevel("Map");
		}
		
		public void OnSharingClicked() {
			if (Everyplay.SharedInstance.IsSupported()) {
			  Everyplay.SharedInstance.ShowSharingModal();
			}
		}
		
		public void OnNakiiClicked() {
			ShowSharkMenu("Nakii");
		}
		
		public void OnMartiiClicked() {
			ShowSharkMenu("Martii");
		}
		
		public void OnWolfiiClicked() {
			ShowSharkMenu("Wolfii");
		}
		
		/// <summary>
		/// Hides the grid and popup before the shark panel opens; the Show coroutines hide the
		/// shark panel again.
		/// </summary>
		private void ShowSharkMenu(string sharkType) {
			grid.gameObject.SetActive(false);
			PanelEvolutionInfo.SetActive(false);
			panelSharkController.Show(sharkType);
		}
		
		public void OnGameCenterLeaderboardsClicked() {
		}
		
		public void OnGameCenterAchivementsClicked() {
		}
}
