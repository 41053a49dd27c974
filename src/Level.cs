using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stretch of a run: its factories produce objects until "end.seconds" has passed, then the
/// level named by "nextLevel" takes over, keeping the persistent factories.
/// </summary>
public class Level {
	int levelNo;
	JSONNode info;
	Shark player;
	float time;
	List<GameObjectFactory> factories = new List<GameObjectFactory>();

	public Level(int levelNo, JSONNode info, Shark player, GameObject genericObject, GameObject[] particleSystems){
		this.levelNo = levelNo;
		this.info = info;
		this.player = player;
		foreach(JSONNode factory in info["factories"].Childs){
			factories.Add(new GameObjectFactory(this, factory["id"], genericObject, factory["persistent"].AsBool, particleSystems));
		}
	}

	public Shark Player{
		get{return player;}
		set{player=value;}
	}

	/// <summary>
	/// The perk bought for this run, or a node with id "noPerk".
	/// </summary>
	public JSONNode Perk{
		get{
			JSONNode perk = DictionaryManager.Instance.Get("Perks")["data"][GameStateManager.GetInstance().PlayerData.perk];
			return perk!=null ? perk : JSONNode.Parse("{\"id\":\"noPerk\"}");
		}
	}

	public JSONNode FactorySet{
		get{return info;}
	}

	public int LevelNo{
		get{return levelNo;}
	}

	/// <summary>
	/// The world scrolls with the shark: 1 at its initial speed, less once it slows after death.
	/// </summary>
	public float GetSpeedFactor(){
		return player.xSpeed / player.xSpeedInitial;
	}

	public float GetProductionSpeedModifier(){
		return info["productionSpeedModifier"].AsFloat;
	}

	public void Update(float deltaTime){
		if(GameStateManager.GetInstance().gameStopped){
			return;
		}
		time += deltaTime;
		foreach(GameObjectFactory factory in factories){
			if(!factory.IsExpired){
				factory.UpdateProduction(deltaTime);
			}
		}
	}

	/// <summary>
	/// A level without "end" never completes.
	/// </summary>
	public bool IsCompleted{
		get{return info["end"]!=null && time >= info["end"]["seconds"].AsFloat;}
	}

	public string GetNextLevelId(){
		return info["nextLevel"];
	}

	public List<GameObjectFactory> GetPersistentFactories(){
		return factories.FindAll(factory => factory.IsPersistent);
	}

	public void AddFactories(List<GameObjectFactory> factories){
		this.factories.AddRange(factories);
	}
}
