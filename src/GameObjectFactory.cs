/*
 * Spawns formations of game objects from the Factories, Formations and GameObjects dictionaries,
 * either on a timer or whenever the last spawned object has reached a configured x. A host calls
 * UpdateProduction every frame and it decides when to call Produce. Produce draws a weighted
 * formation and hands it to ProduceFormation, which clones the template object once per offset,
 * positions it, dresses it through ProduceObject and attaches behaviours. Each spawned object may
 * carry its own factories, owned by that object, so production can nest. lastProducedObject
 * persists across calls and drives relative spacing.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameObjectFactory{
	/// <summary>
	/// Total time this factory has run; compared with the level's end seconds for this factory type
	/// to set isExpired.
	/// </summary>
	float timeSinceCreation=0;
	bool isExpired=false;
	bool isPersistent=false;

	/// <summary>
	/// Time since the last timed production; reset to zero after each one, so any overshoot past
	/// productionSpeed is dropped.
	/// </summary>
	float productionElapsedTime=0;

	GameObject genericObject;
	public GameObject[] particleSystems;
	
	string factoryType;
	
	JSONNode factory;
	Level level;
	/// <summary>
	/// Seconds between timed productions, despite the name; stays 0 when the factory entry has no
	/// speed range.
	/// </summary>
	float productionSpeed;
	int productionCycles=0;

	/// <summary>
	/// Running sum of random increases that only grows, so each re-roll of the interval starts from
	/// a higher range.
	/// </summary>
	float increasedProductionCycle = 0;
	
	GameObject owner;

	/// <summary>
	/// Most recent object created by any formation of this factory. Unity's overloaded == treats it
	/// as null once destroyed, which brings back the initial relative positions and immediate
	/// relative production.
	/// </summary>
	GameObject lastProducedObject;

	JSONNode formationDict;
	JSONNode gameObjectDict;

	PlayerData playerData;
	
	/// <summary>
	/// Owner-bound variant used for factories riding on a spawned object; spawn positions marked
	/// relativeToOwner start at the owner's position.
	/// </summary>
	public GameObjectFactory(Level level, string factoryType, GameObject genericObject, bool isPersistent, GameObject[] particleSystems, GameObject owner):
		this(level, factoryType, genericObject, isPersistent, particleSystems){
		this.owner = owner;

	}
	
	public GameObjectFactory(Level level, string factoryType, GameObject genericObject, bool isPersistent, GameObject[] particleSystems){
		this.level = level;
		this.genericObject = genericObject;
		this.factoryType = factoryType;
		this.isPersistent = isPersistent;
		this.particleSystems = particleSystems;
		
		formationDict = SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Formations")["data"];
		gameObjectDict = SingletonMonoBehaviour<DictionaryManager>.Instance.Get("GameObjects")["data"];
		
		factory = SingletonMonoBehaviour<DictionaryManager>.Instance.Get("Factories")["data"][factoryType];

		playerData = GameStateManager.GetInstance().PlayerData;
		
		if(factory["production"]["speed"]!=null){
			float attraction = 1-playerData.GetAttributeValue("attraction", factoryType);// Attraction describes how attracted a food is for the player and vice versa. A value of 1 means it is attracted 0% while 0 means 100%

			// Example: an attraction attribute of 0.25 gives a factor of 0.75, so a range of 2 to
			// 4 seconds becomes 1.5 to 3.
			float min = factory["production"]["speed"]["min"].AsFloat * attraction;
			float max = factory["production"]["speed"]["max"].AsFloat * attraction;

			productionSpeed = UnityEngine.Random.Range(min, max);
		}
	}

	public bool IsExpired{
		get{return isExpired;}
	}
	public bool IsPersistent{
		get{return isPersistent;}
	}
	public JSONNode Factory{
		get {return factory;}
	}

	/// <summary>
	/// Call once per frame with the frame time; marking expiry does not stop this call, so the
	/// caller checks IsExpired to stop calling it.
	/// </summary>
	public void UpdateProduction(float deltaTime){
		timeSinceCreation += deltaTime;
		// The end time comes from the level's factory set, not the factory dictionary; without an
		// end entry the factory never expires.
		if(level.FactorySet["factories"][factoryType]["end"]!=null){
			if (timeSinceCreation > level.FactorySet["factories"][factoryType]["end"]["seconds"].AsFloat){
				isExpired = true;
			}
		}
		productionElapsedTime += deltaTime;

		// Three modes are tried in order (timed speed, relative spacing, trigger) and only the
		// first present applies.
		if(factory["production"]["speed"]!=null){
			if(productionElapsedTime >= productionSpeed){
				Produce();
				productionCycles++;

				float attraction = 1-playerData.GetAttributeValue("attraction", factoryType);// Attraction describes how attracted a food is for the player and vice versa. A value of 1 means it is attracted 0% while 0 means 100%

				float min = factory["production"]["speed"]["min"].AsFloat * attraction;
				float max = factory["production"]["speed"]["max"].AsFloat * attraction;

				// The interval is re-rolled only while it is above the limit and an increase range
				// exists; otherwise the same interval is reused. Example: range 1.5 to 3,
				// accumulated increase 0.5 and modifier 1.1 give a new interval between 2.2 and
				// 3.85.
				if(productionSpeed > factory["production"]["speed"]["limit"].AsFloat && factory["production"]["speed"]["increase"]!=null){
					JSONNode increaseRange=factory["production"]["speed"]["increase"];
					increasedProductionCycle += UnityEngine.Random.Range(increaseRange["min"].AsFloat, increaseRange["max"].AsFloat);
					productionSpeed = UnityEngine.Random.Range(min+increasedProductionCycle, max+increasedProductionCycle) * GetProductionSpeedModifier();
				}

				// If the production speed is below a limit, set it to the limit
				if(factory["production"]["speed"]["limit"]!=null && productionSpeed < factory["production"]["speed"]["limit"].AsFloat){
					productionSpeed = factory["production"]["speed"]["limit"].AsFloat;

				}
				productionElapsedTime=0;
			}
		}
		else if(factory["production"]["relative"]!=null){
			JSONNode reached = factory["production"]["relative"]["reached"];

			// Produces again as soon as the previous object is gone or has reached the configured
			// x; with nothing produced yet this fires on the first update.
			if(lastProducedObject==null || lastProducedObject.transform.position.x <= reached["x"].AsFloat){
				Produce();
				productionCycles++;
			}
		}
		else if(factory["production"]["trigger"]!=null){
		}
	}

	/// <summary>
	/// Builds the multiplier for re-rolled intervals from the level's factory set: speedModifier or
	/// 1, plus the level's modifier, plus increasePerLevel times the level number, floored at 0.1.
	/// Example: 0.8 + 0.1 + 0.05 * 4 = 1.1, which lengthens the interval by a tenth.
	/// </summary>
	float GetProductionSpeedModifier(){
		float modifier = 1;
		JSONNode factory = level.FactorySet["factories"][factoryType];
		if(factory["speedModifier"]!=null){
			modifier = factory["speedModifier"].AsFloat;
		}

		modifier += level.GetProductionSpeedModifier();


		if(factory["productionSpeed"]["increasePerLevel"]!=null){
			modifier += factory["productionSpeed"]["increasePerLevel"].AsFloat * level.LevelNo;  
		}

		return Mathf.Max(0.1f, modifier);
	}

	/// <summary>
	/// Only the obstacleProductionSkip perk suppresses production; any other perk id produces. With
	/// an effect percent of 0.3, a roll at or below 0.3 skips, so about 30% of productions are
	/// dropped.
	/// </summary>
	bool ShouldProduce(){
		string perkId=(string)level.Perk["id"];
		if(perkId=="noPerk") return true;

		bool obstaclePerk=perkId=="obstacleProductionSkip";
		float percent=UnityEngine.Random.Range(0f,1f);

		return !obstaclePerk || (obstaclePerk && level.Perk["effect"]["percent"].AsFloat < percent);
	}

	/// <summary>
	/// A zero position means no override, so the spawn position comes from the formation.
	/// </summary>
	public void Produce(){
		Produce(Vector3.zero);
	}

	public void Produce(Vector3 position){
		if(!ShouldProduce()){
			return;
		}
		// Weighted draw over the factory's formations: the roll runs from 1 to the total
		// inclusive, and the first formation whose running weight reaches it wins. Example:
		// weights 3 and 1 give a total of 4; rolls 1 to 3 pick the first and 4 picks the second.
		int totalWeight = GetTotalWeight(factory["formations"]);
		int randomValue = UnityEngine.Random.Range(1, totalWeight+1);
		int weight=0;
		foreach(JSONNode formation in factory["formations"].Childs){
			weight += formation["weight"].AsInt;
			if(randomValue <= weight){
				ProduceFormation(formation["id"], null, position);
				break;
			}
		}

	

	}
	
	void ProduceFormation(string formationId, Transform parentTransform){
		ProduceFormation(formationId, parentTransform, Vector3.zero);
	}
	
	/// <summary>
	/// Start positions are chosen first, then each offset in order makes one object; startX and
	/// startY carry over from object to object, so offsets build on one another.
	/// </summary>
	void ProduceFormation(string formationId, Transform parentTransform, Vector3 position){
		JSONNode formationInfo = formationDict[formationId];
		
		JSONNode spawnPos = formationInfo["spawn"]["position"];
		
		float startX=0;
		// Start position for the first object.
		if(spawnPos["relativeToOwner"]!=null && owner!=null){
			startX=owner.transform.position.x;
		}
		else if(spawnPos["x"]["min"]!=null){	
			startX = UnityEngine.Random.Range(spawnPos["x"]["min"].AsFloat, spawnPos["x"]["max"].AsFloat);
		}
		else if(spawnPos["x"]["relative"]!=null && lastProducedObject==null){
			startX = spawnPos["x"]["relative"]["initial"].AsFloat;
		}
			
		float seaLevelOffset=0;
		GameStateManager gsm = GameStateManager.GetInstance();
		// A selected challenge's seaLevel requirement shifts the random y range.
		if(gsm.SelectedChallenge != null &&
		   gsm.SelectedChallenge.Info["requirements"]!=null &&
		   gsm.SelectedChallenge.Info["requirements"]["seaLevel"]!=null){
			seaLevelOffset=gsm.SelectedChallenge.Info["requirements"]["seaLevel"].AsFloat;
		}
		
		float startY=0;
		if(spawnPos["relativeToOwner"]!=null && owner!=null){
			startY=owner.transform.position.y;
		}
		else if(spawnPos["y"]["min"]!=null){
			// The lower bound is floored at -1 after the shift: a min of -1.4 with offset 0.2
			// gives max(-1, -1.2) = -1.
			startY = UnityEngine.Random.Range(Mathf.Max(-1f, spawnPos["y"]["min"].AsFloat+seaLevelOffset), spawnPos["y"]["max"].AsFloat+seaLevelOffset);
		}
		else if(spawnPos["y"]["relative"]!=null && lastProducedObject==null){
			startY = spawnPos["y"]["relative"]["initial"].AsFloat;
		}
		
		// A caller position overrides both axes, but a position exactly at the origin reads as no
		// override and cannot be requested.
		if(position!=Vector3.zero){
			startX=position.x;
			startY=position.y;
		}
			
		GameObject lastObject=null;
		// Shared by every offset of this formation so that behaviour properties marked
		// offsetsInSync end up in one table.
		Hashtable synced = new Hashtable();

		foreach(JSONNode offset in formationInfo["offsets"].Childs){
			// Create game object for this offset
			GameObject newObjectGO = (GameObject)UnityEngine.Object.Instantiate(
                                       genericObject,
                                       Vector3.zero,
                                       Quaternion.identity);
		
			SpriteRenderer spriteRenderer=newObjectGO.GetComponent<SpriteRenderer>();
													
			// Objects go under the named layer object when the factory names one, otherwise under
			// the main camera, so they move with that parent.
			if(factory["layer"]!=null){
				newObjectGO.transform.parent = GameObject.Find((string)factory["layer"]).transform;
				spriteRenderer.sortingLayerName="Default";
			}
			else{
				newObjectGO.transform.parent = Camera.main.transform;
			}
		
			if(factory["sortingLayer"]!=null){
				spriteRenderer.sortingLayerName=(string)factory["sortingLayer"];
				spriteRenderer.sortingOrder=factory["sortingOrder"].AsInt;
			}
			if(factory["sound"]!=null){
				newObjectGO.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Sounds/"+(string)factory["sound"]);
				newObjectGO.GetComponent<AudioSource>().Play();
			}

			// Specifics for this particular offset. Such as width, height, position offset
			
			// Get the genericobject for this offset
			GenericObject genericObjectInstance = null;
			int totalPercent = 0;
			// Cumulative percent pick: with entries of 70 and 30, rolls 0 to 69 choose the first
			// and 70 to 99 the second; if percents add up to less than 100, high rolls choose
			// none.
			int rndValue = UnityEngine.Random.Range(0, 100); // 0-99
			foreach(JSONNode genericObject in offset["genericObjects"].Childs){
				totalPercent = totalPercent + genericObject["percent"].AsInt;
				if(rndValue < totalPercent){
					genericObjectInstance = ProduceObject(newObjectGO, genericObject, offset);
					if(genericObject["sortingOrder"]!=null){
						spriteRenderer.sortingOrder=genericObject["sortingOrder"].AsInt;
					}
					break;
				}
			}




			// Reparenting after the layer assignment above moves a nested formation under the
			// given transform.
			if(parentTransform!=null){
				genericObjectInstance.transform.parent = parentTransform;
			}
			
			float x;
			// A numeric x is added to the running start, so each offset is measured from the
			// previous object's position rather than from the formation start.
			if(float.TryParse(offset["x"], out x)){
				startX += x;
			}
			else{
				// A non-numeric x places this object against the right edge of the previous one:
				// previous at 1 with width 0.4 and this width 0.2 gives 1 + 0.2 + 0.1 = 1.3. This
				// needs a previous object, so the first offset needs a number.
				float lastObjectPosX=lastObject.transform.position.x;
				float lastObjectWidth=lastObject.renderer.bounds.size.x;
				startX = lastObjectPosX + lastObjectWidth/2 + newObjectGO.renderer.bounds.size.x/2;
			}
			
			float y;
			if(float.TryParse(offset["y"], out y)){
				startY+=y;
			}
			else{
				// Same stacking on y, placing this object directly above the previous one.
				float lastObjectPosY = lastObject.transform.position.y;
				float lastObjectHeight = lastObject.renderer.bounds.size.y;
				startY = lastObjectPosY + lastObjectHeight/2 + newObjectGO.renderer.bounds.size.y/2;
			}
			
			Vector3 objectPosition=new Vector3(startX, startY);
			newObjectGO.transform.position = objectPosition;

			// When the formation spaces relative to the previous production, x is replaced here by
			// a random offset from min to max or a fixed offset; with no offset entry it keeps the
			// x parsed above, 0 if that was not a number.
			if(spawnPos["x"]["relative"]!=null && lastProducedObject!=null){
				if(spawnPos["x"]["relative"]["offset"] != null){
					if(spawnPos["x"]["relative"]["offset"]["min"] != null){
						x = UnityEngine.Random.Range(spawnPos["x"]["relative"]["offset"]["min"].AsFloat, spawnPos["x"]["relative"]["offset"]["max"].AsFloat);
					}
					else{
						x = spawnPos["x"]["relative"]["offset"].AsFloat;
					}
				}
				// The new x is the previous object's x plus this object's full width plus the
				// offset; startX is updated too, so later offsets continue from here.
				startX=lastProducedObject.transform.position.x + newObjectGO.renderer.bounds.size.x+x;
				newObjectGO.transform.position = new Vector3(startX, newObjectGO.transform.position.y);
			}

			// Add behaviours defined in the formation
			AddBehavioursToObject(formationInfo["behaviours"], genericObjectInstance, ref synced);

			// Add behaviours defined per offset
			AddBehavioursToObject(offset["behaviours"], genericObjectInstance, ref synced);


			// Updated per offset, so in a multi-offset formation each object's relative spacing
			// and behaviours refer to the object made just before it.
			lastProducedObject = newObjectGO;
			lastObject = newObjectGO;
		}
	}
	
	/// <summary>
	/// Dresses the new object as its GameObjects entry: info, type, sprite, score, collider size and a
	/// factory, owned by the object, for each id in its "factories".
	/// </summary>
	GenericObject ProduceObject(GameObject go, JSONNode entry, JSONNode offset){
		JSONNode info = gameObjectDict[(string)entry["id"]];
		GenericObject genericObjectInstance = go.GetComponent<GenericObject>();
		genericObjectInstance.SetInfo(info);
		genericObjectInstance.ObjectType = info["type"];
		genericObjectInstance.SetSprite(info["sprite"]);
		genericObjectInstance.SetScoreValue(info["score"].AsInt);
		go.GetComponent<BoxCollider2D>().size = new Vector2(info["collider"]["x"].AsFloat, info["collider"]["y"].AsFloat);
		foreach(JSONNode factoryId in info["factories"].Childs){
			// Child factories are not persistent, are owned by this object and are driven by the
			// object's own Update.
			genericObjectInstance.AddFactory(new GameObjectFactory(level, factoryId, genericObject, false, particleSystems, go));
		}
		return genericObjectInstance;
	}

	/// <summary>
	/// Each behaviour gets lastProducedObject, which at this point is still the object made before
	/// the current one.
	/// </summary>
	void AddBehavioursToObject(JSONNode behaviours, GenericObject objectInstance, ref Hashtable syncedProperties){
		if(behaviours==null) return;
		foreach(JSONNode behaviour in behaviours.Childs){

			GenericObjectBehaviour obsBehaviour = new GenericObjectBehaviour(behaviour, level,  lastProducedObject);

			foreach(JSONNode prop in behaviour["properties"].Childs){
				if(!prop["offsetsInSync"].AsBool){
					continue;
				}
				// The first synced behaviour donates its Properties table through the ref
				// parameter. Later synced behaviours in this formation, on any offset, have theirs
				// replaced by that same table, so a change made through one shows in all.
				if(syncedProperties.Count == 0){
					syncedProperties = obsBehaviour.Properties;
				}
				else{
					obsBehaviour.Properties = syncedProperties;
				}
	
			}

			
			objectInstance.AddBehaviour(obsBehaviour);
		}
	}
		
	/// <summary>
	/// Sums each item's weight and throws if any item lacks one; an empty collection gives 0, and
	/// Produce then picks nothing.
	/// </summary>
	private int GetTotalWeight(JSONNode weightedCollection){
		
		int total=0;
		foreach(JSONNode item in weightedCollection.Childs){
			if(item["weight"]==null){
				throw new UnityException("No weight found. Ask the designer to add weights!");
			}
			total+=item["weight"].AsInt;
		}
		return total;
	}

}
