/*
 * Holds run-wide game state in one lazily created instance: counters and best time read from
 * PlayerPrefs, the loaded player data, and the current level and challenge. It also saves and
 * loads worlds as JSON under a fixed PlayerPrefs key.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameStateManager{
	public float time;
	public float bestTime;
	public int fishGobbled;
	public int fishGobbledTotal;
	public int secondsTotal;
	public bool gameStopped;
	public Challenge SelectedChallenge=null;
	
	public Player SelectedPlayer;
	public Player SecondaryPlayer;
	
	public PlayerData PlayerData;
	
	public AudioSource AudioSource;
	
	Level currentLevel=null;
	static GameStateManager instance=null;
	
	public Level CurrentLevel{
		get{return currentLevel;}
		set{currentLevel=value;}
	}
	
	private GameStateManager(){
		bestTime = PlayerPrefs.GetFloat("BestTime");
		fishGobbledTotal = PlayerPrefs.GetInt("FishGobbledTotal");
		secondsTotal = PlayerPrefs.GetInt("SecondsTotal");
		
		PlayerData = global::PlayerData.Load("player1");
		
		// A missing tracker object makes the lookup throw; the error is only logged and
		// AudioSource stays null.
		try{
			AudioSource = GameObject.Find("GA_System Tracker").GetComponent<AudioSource>();
		}
		catch(Exception e){
			Debug.Log(e.Message);
		}
	}
	
	public static GameStateManager GetInstance(){
		if(instance==null){
			instance = new GameStateManager();
		}
		return instance;
	}
	
	public void SaveWorlds(World[] worlds){
		
		// Stored shape is an object whose worlds array holds each world's own JSON, in array
		// order.
		JSONNode jsonNode=JSONNode.Parse("{}");
		jsonNode["worlds"] = JSONNode.Parse("[]");
		for(int i=0; i<worlds.Length; i++){
			jsonNode["worlds"][i] = worlds[i].ToJSONNode();
		}
		Debug.Log(jsonNode.ToString());
		PlayerPrefs.SetString("player1_worlds", jsonNode.ToString());
	}
	
	public World[] LoadWorlds(){
		string worldsJSON = PlayerPrefs.GetString("player1_worlds");
		// Returns null rather than an empty array when nothing was saved.
		if (string.IsNullOrEmpty(worldsJSON)){
			return null;
		}
		JSONNode jsonNode=JSONNode.Parse(worldsJSON);
		World[] loadedWorlds = new World[jsonNode["worlds"].AsArray.Count];
		int index=0;
		foreach(JSONNode world in jsonNode["worlds"].Childs){
			World loadedWorld = new World();
			foreach(JSONNode player in world["players"].Childs){
				Hashtable traits = new Hashtable();
				foreach(JSONNode trait in player["traits"].Childs){
					// Traits are keyed by id; a repeated id in saved data makes Hashtable.Add
					// throw.
					traits.Add((string)trait["id"], trait);
				}
				loadedWorld.AddPlayer(new Player(player["classProperties"], traits));
			}
			loadedWorlds[index]=loadedWorld;
			index++;
		}
		return loadedWorlds;
	}
	
	public void SaveData(){
		PlayerPrefs.SetInt("FishGobbledTotal", fishGobbledTotal);
		PlayerPrefs.SetInt("SecondsTotal", secondsTotal);
		PlayerData.Save("player1");
	}
	
	/// <summary>
	/// Requires CurrentLevel to be set.
	/// </summary>
	public void NotifyPropertiesChanged(){
		this.currentLevel.Player.Controller.NotifyPropertiesChanged();
	}
}
