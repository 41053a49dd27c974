using System.Collections.Generic;
using UnityEngine;

public static partial class PlayerFactory{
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
