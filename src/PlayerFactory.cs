using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PlayerFactory{
	/**
	 * Generates a player with a random worth between min and max configured in DictionaryManager and GameStateManager
	 **/
	public static Player GeneratePlayer(){
		return GeneratePlayer(new List<string>());
	}
	
	/**
	 * Generates a player with a random worth between min and max configured in DictionaryManager and GameStateManager and ensure that it has specified traits
	 **/
	public static Player GeneratePlayer(List<string> mandatoryTraits){
		return GeneratePlayer(mandatoryTraits, string.Empty);
	}
	
	/**
	 * Generates a player with a random worth between min and max configured in DictionaryManager and GameStateManager and with a class defined by classId and ensure that it has specified traits
	 **/
	public static Player GeneratePlayer(List<string> mandatoryTraits, string classId){
		return GeneratePlayer(mandatoryTraits, classId, new List<string>());
	}

	/**
	 * Generates a player of the class defined by classId, or of one drawn by rarity, with the mandatory traits, then traits drawn by rarity, none twice or excluded, while its worth is under the wanted worth and it has room for more
	 **/
	public static Player GeneratePlayer(List<string> mandatoryTraits, string classId, List<string> excludedTraits){
		JSONNode classes = SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Classes")["data"];
		JSONNode traitDict = SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Traits")["data"];
		int maxTraits = SingletonMonoBehaviour<DictionaryManager>.Instance.Get("GameParameters")["data"]["num_traits_per_player_max"].AsInt;

		Player player = new Player(string.IsNullOrEmpty(classId) ? JSONNodeHelper.GetRandomItem(classes) : classes[classId], new Hashtable());
		foreach(string traitId in mandatoryTraits){
			player.Traits[traitId] = traitDict[traitId];
		}

		int wantedWorth = GetWantedWorth();
		while(player.GetWorth() < wantedWorth && player.Traits.Count < maxTraits){
			JSONNode candidates = JSONNode.Parse("{}");
			foreach(JSONNode trait in traitDict.Childs){
				if(!player.Traits.ContainsKey((string)trait["id"]) && !excludedTraits.Contains((string)trait["id"])){
					candidates[(string)trait["id"]] = trait;
				}
			}
			JSONNode picked = JSONNodeHelper.GetRandomItem(candidates);
			if(picked==null){
				break;
			}
			player.Traits.Add((string)picked["id"], picked);
		}
		return player;
	}

	/// <summary>
	/// A negative previous worth is added back as a positive amount, e.g. traits 10 and previous -4
	/// give 14 before the difficulty's "wantedWorth" is added.
	/// </summary>
	static int GetWantedWorth() {
		PlayerData playerData=GameStateManager.GetInstance().PlayerData;
		int wantedWorth = (int)playerData.GetAttributeValue("traits");
		int prevPlayerWorth=playerData.GetPreviousPlayerWorth();
		if(prevPlayerWorth<0) {
			wantedWorth+=Mathf.Abs(prevPlayerWorth);
		}
		JSONNode diffInfo = SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Difficulties")["data"]; 
		wantedWorth+=diffInfo[playerData.difficulty]["wantedWorth"].AsInt;
		return wantedWorth;
	}

}
