using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Everything kept about the player between runs: currencies, tokens, papers, abilities, evolution
/// levels, challenge completion, controls, perk, difficulty and the dead players; and the
/// properties that change the shark during a run. Saved as JSON under a PlayerPrefs key.
/// </summary>
public class PlayerData {
	public int cash;
	public int premiumCash;
	public string difficulty;
	public List<JSONNode> properties;
	public Hashtable tokens;
	public Hashtable papers;
	public Hashtable abilities;
	public Hashtable evolutions;
	public Hashtable challenges;
	public JSONNode controls;
	public string perk;

	List<int> graveyard;
	Hashtable abilityUses;
	float lastHealthPercent;
	string key;

	PlayerData(string key){
		this.key = key;
		SetDefaults();
	}

	void SetDefaults(){
		cash = 0;
		premiumCash = 0;
		difficulty = (string)First("Difficulties")["id"];
		properties = new List<JSONNode>();
		tokens = new Hashtable();
		papers = new Hashtable();
		abilities = new Hashtable();
		evolutions = new Hashtable();
		challenges = new Hashtable();
		controls = First("Controls");
		perk = string.Empty;
		graveyard = new List<int>();
		abilityUses = new Hashtable();
	}

	static JSONNode Table(string name){
		return DictionaryManager.Instance.Get(name)["data"];
	}

	static JSONNode First(string name){
		foreach(JSONNode node in Table(name).Childs){
			return node;
		}
		return null;
	}

	/// <summary>
	/// A fresh player when nothing is saved under key.
	/// </summary>
	public static PlayerData Load(string key){
		PlayerData playerData = new PlayerData(key);
		string saved = PlayerPrefs.GetString(key);
		if(string.IsNullOrEmpty(saved)){
			return playerData;
		}
		JSONNode node = JSONNode.Parse(saved);
		playerData.cash = node["cash"].AsInt;
		playerData.premiumCash = node["premiumCash"].AsInt;
		playerData.difficulty = node["difficulty"];
		playerData.controls = Table("Controls")[(string)node["controls"]];
		playerData.perk = node["perk"];
		foreach(JSONNode property in node["properties"].Childs){
			playerData.properties.Add(property);
		}
		foreach(JSONNode worth in node["graveyard"].Childs){
			playerData.graveyard.Add(worth.AsInt);
		}
		ReadTable(node["tokens"], playerData.tokens);
		ReadTable(node["papers"], playerData.papers);
		ReadTable(node["abilities"], playerData.abilities);
		ReadTable(node["evolutions"], playerData.evolutions);
		foreach(JSONNode entry in node["challenges"].Childs){
			playerData.challenges[(string)entry["id"]] = entry["value"].AsFloat;
		}
		return playerData;
	}

	static void ReadTable(JSONNode node, Hashtable table){
		foreach(JSONNode entry in node.Childs){
			table[(string)entry["id"]] = entry["value"].AsInt;
		}
	}

	static JSONNode WriteTable(Hashtable table){
		JSONNode node = JSONNode.Parse("[]");
		foreach(DictionaryEntry entry in table){
			JSONNode item = JSONNode.Parse("{}");
			item["id"] = (string)entry.Key;
			item["value"] = ((System.IFormattable)entry.Value).ToString(null, CultureInfo.InvariantCulture);
			node[node.Count] = item;
		}
		return node;
	}

	public void Save(string key){
		this.key = key;
		JSONNode node = JSONNode.Parse("{}");
		node["cash"] = cash.ToString();
		node["premiumCash"] = premiumCash.ToString();
		node["difficulty"] = difficulty;
		node["controls"] = (string)controls["id"];
		node["perk"] = perk;
		node["properties"] = JSONNode.Parse("[]");
		foreach(JSONNode property in properties){
			node["properties"][node["properties"].Count] = property;
		}
		node["graveyard"] = JSONNode.Parse("[]");
		foreach(int worth in graveyard){
			node["graveyard"][node["graveyard"].Count] = worth.ToString();
		}
		node["tokens"] = WriteTable(tokens);
		node["papers"] = WriteTable(papers);
		node["abilities"] = WriteTable(abilities);
		node["evolutions"] = WriteTable(evolutions);
		node["challenges"] = WriteTable(challenges);
		PlayerPrefs.SetString(key, node.ToString());
	}

	public void UpdateCash(int amount){
		cash += amount;
	}

	/// <summary>
	/// Refused when cost exceeds cash and premium cash together; otherwise cash is spent first,
	/// then premium cash.
	/// </summary>
	public bool Purchase(int cost){
		if(cost > cash + premiumCash){
			return false;
		}
		int fromCash = Mathf.Min(cost, cash);
		cash -= fromCash;
		premiumCash -= cost - fromCash;
		return true;
	}

	public void AddCurrency(string currency, int amount){
		if(currency=="premiumCash"){
			premiumCash += amount;
		}
		else{
			cash += amount;
		}
		Save(key);
	}

	public void UpdateToken(string id){
		UpdateToken(id, 1);
	}

	public void UpdateToken(string id, int amount){
		tokens[id] = GetTokenQuantity(id) + amount;
	}

	public int GetTokenQuantity(string id){
		return tokens.ContainsKey(id) ? (int)tokens[id] : 0;
	}

	public int GetEvolutionLevel(string id){
		return evolutions.ContainsKey(id) ? (int)evolutions[id] : 0;
	}

	/// <summary>
	/// Levels reached over the levels there are, from 0 to 1.
	/// </summary>
	public float GetEvolutionProgress(){
		int levels = 0;
		int maxLevels = 0;
		foreach(JSONNode evolution in Table("Evolutions").Childs){
			levels += GetEvolutionLevel((string)evolution["id"]);
			maxLevels += evolution["maxLevel"].AsInt;
		}
		return maxLevels==0 ? 0 : (float)levels / maxLevels;
	}

	public bool Evolve(string id, int cost){
		if(!Purchase(cost)){
			return false;
		}
		evolutions[id] = GetEvolutionLevel(id) + 1;
		SetEvolutionProperties();
		return true;
	}

	public bool PurchaseAbility(int cost, string id){
		if(!Purchase(cost)){
			return false;
		}
		abilities[id] = 1;
		Save(key);
		return true;
	}

	public float GetChallengeCompletion(string id){
		return challenges.ContainsKey(id) ? (float)challenges[id] : 0;
	}

	public void WipeData(){
		PlayerPrefs.DeleteAll();
		SetDefaults();
	}

	public void AddPlayerToGraveyard(Player player){
		graveyard.Add(player.GetWorth());
	}

	public int GetPreviousPlayerWorth(){
		return graveyard.Count==0 ? 0 : graveyard[graveyard.Count-1];
	}

	/// <summary>
	/// Moves step places along Difficulties, stopping at either end; saved at once.
	/// </summary>
	public string SwitchDifficulty(int step){
		List<string> ids = new List<string>();
		foreach(JSONNode node in Table("Difficulties").Childs){
			ids.Add(node["id"]);
		}
		difficulty = ids[Mathf.Max(0, Mathf.Min(ids.Count-1, ids.IndexOf(difficulty)+step))];
		Save(key);
		return difficulty;
	}

	/// <summary>
	/// Adds a copy of each property entry marked with source; a running level redraws its traits.
	/// </summary>
	public void UpdateProperties(JSONNode props, string source){
		foreach(JSONNode property in props.Childs){
			JSONNode copy = JSONNode.Parse(property.ToString());
			copy["source"] = source;
			properties.Add(copy);
		}
		if(GameStateManager.GetInstance().CurrentLevel!=null){
			GameStateManager.GetInstance().NotifyPropertiesChanged();
		}
	}

	public float GetAttributeValue(string id){
		return GetAttributeValue(id, null);
	}

	/// <summary>
	/// Sums level times percentPerLevel (or amountPerLevel) over the properties whose attribute has
	/// this id and, when type is given, this type.
	/// </summary>
	public float GetAttributeValue(string id, string type){
		JSONNode propertyDict = Table("Properties");
		float value = 0;
		foreach(JSONNode property in properties){
			JSONNode attribute = propertyDict[(string)property["id"]]["attribute"];
			if((string)attribute["id"]!=id || (type!=null && (string)attribute["type"]!=type)){
				continue;
			}
			float perLevel = attribute["percentPerLevel"]!=null ? attribute["percentPerLevel"].AsFloat : attribute["amountPerLevel"].AsFloat;
			value += property["level"].AsFloat * perLevel;
		}
		return value;
	}

	/// <summary>
	/// Drops what a run added (challenge and ability properties, ability uses, the health last
	/// checked) and rebuilds the evolution properties from the evolution levels.
	/// </summary>
	public void ResetProperties(){
		properties.RemoveAll(property => (string)property["source"]=="challenge" || (string)property["source"]=="ability");
		abilityUses = new Hashtable();
		lastHealthPercent = 0;
		SetEvolutionProperties();
	}

	void SetEvolutionProperties(){
		properties.RemoveAll(property => (string)property["source"]=="evolution");
		JSONNode evolutionDict = Table("Evolutions");
		foreach(DictionaryEntry entry in evolutions){
			foreach(JSONNode property in evolutionDict[(string)entry.Key]["properties"].Childs){
				JSONNode evolutionProperty = JSONNode.Parse("{}");
				evolutionProperty["id"] = (string)property["id"];
				evolutionProperty["level"] = entry.Value.ToString();
				evolutionProperty["source"] = "evolution";
				properties.Add(evolutionProperty);
			}
		}
	}

	public void DecreaseAttributesGeneration(){
		DecreaseAttributesGeneration(null, 1);
	}

	/// <summary>
	/// Properties of source (all but evolutions when source is null) lose amount generations; one
	/// without "generations" has 1. At 0 they go, and an expired perk clears the perk.
	/// </summary>
	public void DecreaseAttributesGeneration(string source, int amount){
		foreach(JSONNode property in properties.ToArray()){
			string propertySource = property["source"];
			if(source==null ? propertySource=="evolution" : propertySource!=source){
				continue;
			}
			int generations = (property["generations"]!=null ? property["generations"].AsInt : 1) - amount;
			if(generations > 0){
				property["generations"] = generations.ToString();
			}
			else{
				properties.Remove(property);
				if(propertySource=="perk"){
					perk = string.Empty;
				}
			}
		}
	}

	public void TriggerAbilities(string trigger){
		TriggerAbilities(trigger, null);
	}

	/// <summary>
	/// Fires the owned abilities of the shark's class whose trigger matches, each at most "uses"
	/// times a life: timed properties, or a heal. "currentHealthValue" fires at or below the
	/// trigger's fraction of health, "healthLoss" when health fell by at least that fraction since
	/// the last check.
	/// </summary>
	public void TriggerAbilities(string trigger, string key){
		GameStateManager state = GameStateManager.GetInstance();
		Player player = state.SecondaryPlayer==null ? state.SelectedPlayer : state.SecondaryPlayer;
		Shark shark = state.CurrentLevel.Player;
		float healthPercent = shark.Health / shark.HealthMax;

		foreach(JSONNode ability in player.ClassProperties["abilities"].Childs){
			string id = ability["id"];
			JSONNode abilityTrigger = ability["trigger"];
			int uses = abilityUses.ContainsKey(id) ? (int)abilityUses[id] : 0;
			if(!abilities.ContainsKey(id) || (string)abilityTrigger["id"]!=trigger || (key!=null && (string)abilityTrigger["key"]!=key) || uses >= ability["uses"].AsInt){
				continue;
			}
			if((trigger=="currentHealthValue" && healthPercent > abilityTrigger["value"].AsFloat) || (trigger=="healthLoss" && lastHealthPercent - healthPercent < abilityTrigger["value"].AsFloat)){
				continue;
			}
			abilityUses[id] = uses + 1;
			if(ability["heal"]!=null){
				shark.Heal(ability["heal"]["amount"].AsFloat, ability["heal"]["unit"]);
			}
			else{
				UpdateProperties(ability["properties"], "ability");
			}
		}
		if(trigger=="healthLoss"){
			lastHealthPercent = healthPercent;
		}
	}

	/// <summary>
	/// Counts timed properties down while the game runs; expired ones go and the trait grid is
	/// redrawn.
	/// </summary>
	public void Update(){
		GameStateManager state = GameStateManager.GetInstance();
		if(state.gameStopped){
			return;
		}
		bool expired = false;
		foreach(JSONNode property in properties.ToArray()){
			if(property["duration"]==null){
				continue;
			}
			float duration = property["duration"].AsFloat - Time.deltaTime;
			if(duration > 0){
				property["duration"] = duration.ToString(CultureInfo.InvariantCulture);
			}
			else{
				properties.Remove(property);
				expired = true;
			}
		}
		if(expired){
			state.NotifyPropertiesChanged();
		}
	}
}
