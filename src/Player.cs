using System.Collections;
using UnityEngine;

/// <summary>
/// A shark of one class with its traits, keyed by trait id; serializes as the "players" entries
/// that GameStateManager.LoadWorlds reads back.
/// </summary>
public class Player {
	JSONNode classProperties;
	Hashtable traits;

	public Player(JSONNode classProperties, Hashtable traits){
		this.classProperties = classProperties;
		this.traits = traits;
	}

	public JSONNode ClassProperties{
		get{return classProperties;}
	}

	public Hashtable Traits{
		get{return traits;}
	}

	public string Id{
		get{return (string)classProperties["id"];}
	}

	/// <summary>
	/// Sum of the traits' "worth"; negative traits lower it.
	/// </summary>
	public int GetWorth(){
		int worth=0;
		foreach(DictionaryEntry entry in traits){
			worth += ((JSONNode)entry.Value)["worth"].AsInt;
		}
		return worth;
	}

	public JSONNode ToJSONNode(){
		JSONNode jsonNode = JSONNode.Parse("{}");
		jsonNode["classProperties"] = classProperties;
		jsonNode["traits"] = JSONNode.Parse("[]");
		foreach(DictionaryEntry entry in traits){
			jsonNode["traits"][jsonNode["traits"].Count] = (JSONNode)entry.Value;
		}
		return jsonNode;
	}
}
