using UnityEngine;

/// <summary>
/// A challenge being played: counts progress towards its goal and keeps the best completion
/// (progress over goal) in the player data; the first completion pays the rewards as cash.
/// </summary>
public class Challenge {
	JSONNode info;
	JSONNode stage;
	int progress;

	public Challenge(JSONNode info){
		this.info = info;
	}

	public JSONNode Info{
		get{return info;}
	}

	public JSONNode Stage{
		get{return stage;}
		set{stage=value;}
	}

	public int Goal{
		get{return info["goal"]["amount"].AsInt;}
	}

	public int Progress{
		get{return progress;}
	}

	/// <summary>
	/// Counts only when type matches the goal's type and, where the goal names an id, id matches it.
	/// </summary>
	public void SetProgress(string type, string id, int value){
		JSONNode goal = info["goal"];
		if((string)goal["type"]!=type || (goal["id"]!=null && (string)goal["id"]!=id)){
			return;
		}
		progress = value;

		PlayerData playerData = GameStateManager.GetInstance().PlayerData;
		float previousCompletion = playerData.GetChallengeCompletion((string)info["id"]);
		float completion = (float)progress / Goal;
		if(completion > previousCompletion){
			playerData.challenges[(string)info["id"]] = completion;
			if(previousCompletion < 1 && completion >= 1){
				foreach(JSONNode reward in info["rewards"].Childs){
					playerData.UpdateCash(reward["amount"].AsInt);
				}
			}
		}
	}

	public bool IsChallengeCompleted(){
		return progress >= Goal;
	}
}
