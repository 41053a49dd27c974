/*
 * Shows a shark class panel. Show fills the type and description from the Classes dictionary,
 * hides the purchase button and rebuilds the ability grid after a short delay. Each ability
 * selector calls back into SelectAbility, which shows the ability's description and price and
 * offers purchase only for abilities the player lacks. PurchaseSelection buys the last selected
 * ability at that price. Abilities tied to a paper appear only once the player holds that paper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelSharkController : MonoBehaviour
{
	public SharkAbilitySelector sharkAbilitySelectorPrefab;

	public UILabel LabelSharkType;
	public UILabel LabelDescription;
	public UILabel LabelAbilityDescription;
	public UILabel LabelCost;

	public GameObject ButtonPurchase;

	public UIGrid GridAbilities;

	PlayerData playerData;

	string sharkType;
	string selectedAbility;
	int abilityCost;

	JSONNode classes;

	public void Start()
	{
		playerData = GameStateManager.GetInstance().PlayerData;
	}

	public void Show(string sharkType)
	{
		// The Classes data is fetched on the first Show and reused afterwards.
		if (classes == null) {
			classes = DictionaryManager.Instance.Get("Classes")["data"];
		}

		this.sharkType = sharkType;
		LabelSharkType.text = sharkType;
		LabelDescription.text = classes[sharkType]["description"]["en"];
		LabelAbilityDescription.text = string.Empty;
		ButtonPurchase.SetActive(false);

		gameObject.SetActive(true);

		StartCoroutine(PopulateGridAbilities(0.01f)); // first layout is wrong, should fix it by waiting a bit
	}

	public void SelectAbility(string abilityId)
	{
		selectedAbility = abilityId;
		LabelAbilityDescription.text = classes[sharkType]["abilities"][abilityId]["description"]["en"];

		JSONNode dictionary = DictionaryManager.Instance.Get("GameParameters")["data"];
		// The cash price is the ability's cost times cash_per_dollar, rounded; for example, 2.99 ×
		// 100 gives 299.
		abilityCost = Mathf.RoundToInt(classes[sharkType]["abilities"][abilityId]["cost"].AsFloat * dictionary["cash_per_dollar"].AsFloat);
		LabelCost.text = abilityCost.ToString();

		if (!playerData.abilities.ContainsKey(abilityId)) {
			ButtonPurchase.SetActive(true);
		} else {
			ButtonPurchase.SetActive(false);
		}
	}

	public void PurchaseSelection()
	{
		// The button hides only when PlayerData reports that the purchase succeeded.
		if (playerData.PurchaseAbility(abilityCost, selectedAbility)) {
			ButtonPurchase.SetActive(false);
		}
	}

	IEnumerator PopulateGridAbilities(float seconds)
	{
		// Old selectors are destroyed before the wait, so they are gone by the time the grid is
		// laid out again.
		foreach (Transform t in GridAbilities.transform) {
			Destroy(t.gameObject); // clear all abilities
		}
		yield return new WaitForSeconds(seconds);
		GridAbilities.Reposition();

		foreach (JSONNode abilityNode in classes[sharkType]["abilities"].Childs) {
			if (abilityNode["paper"] != null) {
				if (!playerData.papers.ContainsKey((string) abilityNode["paper"])) {
					continue; // this ability has not been discovered yet
				}
			}

			SharkAbilitySelector selector = (SharkAbilitySelector) Instantiate(sharkAbilitySelectorPrefab, Vector3.zero, Quaternion.identity);
			selector.transform.parent = GridAbilities.transform;
			selector.transform.localScale = new Vector3(1.0f, 1.0f);
			selector.controller = this;
			selector.abilityId = abilityNode["id"];
		}

		GridAbilities.Reposition();
	}
}
