/*
 * Sums integer weights over a node's children and draws one child at random in proportion to its
 * weight, using the rarity value unless another weight name is given.
 */
using System;
using UnityEngine;

public class JSONNodeHelper {
	public static int GetTotalWeight(JSONNode dictionary){
		return GetTotalWeight(dictionary, "rarity");
	}
	
	public static int GetTotalWeight(JSONNode dictionary, string weightName){
		int totalWeight=0;
		foreach(JSONNode item in dictionary.Childs){
			totalWeight += item[weightName].AsInt;
		}
		return totalWeight;
	}
	
	public static JSONNode GetRandomItem(string dictionaryName){
		if(string.IsNullOrEmpty(dictionaryName)){
			return null;
		}
		return GetRandomItem(SingletonMonoBehaviour<DictionaryManager>.Instance.Get(dictionaryName)["data"]);
	}
	
	public static JSONNode GetRandomItem(JSONNode dictionary){
		if(dictionary==null){
			return dictionary;
		}
		return GetRandomItem(dictionary, "rarity");
	}
	
	public static JSONNode GetRandomItem(string dictionaryName, string weightName){
		if(string.IsNullOrEmpty(dictionaryName)){
			return null;
		}
		return GetRandomItem(SingletonMonoBehaviour<DictionaryManager>.Instance.Get(dictionaryName)["data"], weightName);
	}
	
	public static JSONNode GetRandomItem(JSONNode dictionary, string weightName){
		if(dictionary==null){
			return dictionary;
		}
		// The roll runs from 0 up to but excluding the total: rarities 5, 3 and 2 map rolls 0 to
		// 4, 5 to 7 and 8 to 9. An empty node or all-zero weights returns null.
		int randomWeight = UnityEngine.Random.Range(0, GetTotalWeight(dictionary, weightName));
		int weightTotalPassed = 0;
		foreach(JSONNode item in dictionary.Childs){
			weightTotalPassed += item[weightName].AsInt;
			if(randomWeight < weightTotalPassed){
				return item;
			}
		}
		return null;
	}
}
