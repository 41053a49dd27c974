/*
 * Drives one spawned object: its behaviours move it in FixedUpdate, its factories spawn more
 * objects in Update, and it removes itself when it leaves fixed bounds or is eaten through Die.
 * GameObjectFactory fills in info, sprite, score, factories and behaviours right after
 * instantiation, before Start runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class GenericObject : MonoBehaviour {
	public string ObjectType;
	GameSceneController gameSceneController;
	private int scoreValue;

	JSONNode info;
	List<GameObjectFactory> factories;
	List<GenericObjectBehaviour> behaviours;


	public JSONNode Info{
		get{return info;}
	}
	public List<GameObjectFactory> Factories{
		get{return factories;}
	}
	public List<GenericObjectBehaviour> Behaviours{
		get{return behaviours;}
	}
	
	Vector3 followDestination=Vector3.zero;
	
	public void SetInfo(JSONNode info){
		this.info = info;
	}
	
	public void AddBehaviour(GenericObjectBehaviour behaviour){
		if(behaviours==null){
			behaviours = new List<GenericObjectBehaviour>();
		}
		behaviours.Add(behaviour);
	}
	
	public void AddFactory(GameObjectFactory factory){
		if(factories==null){
			factories = new List<GameObjectFactory>();
		}
		factories.Add(factory);
	}
	
	public void FollowVector(Vector3 destination){
		followDestination = destination;
	}

	// Use this for initialization
	void Start () {
		// Lists are only created if nothing was added before Start, so additions made at spawn
		// time survive.
		if(behaviours==null){
			behaviours = new List<GenericObjectBehaviour>();
		}
		
		if(factories==null){
			factories = new List<GameObjectFactory>();
		}
		
		gameSceneController = GameObject.Find("GameSceneController").GetComponent<GameSceneController>();
	}

	void FixedUpdate () {
		if(GameStateManager.GetInstance().gameStopped){
			return;
		}
		
		GenericObjectBehaviour lastBehaviour = null;
		// Each behaviour receives the one returned by the previous Execute, so behaviours chain in
		// the order they were added.
		foreach(GenericObjectBehaviour behaviour in behaviours){
			lastBehaviour = behaviour.Execute(this, lastBehaviour);
		}
		
		// A zero destination means not following. Each fixed step closes 10% of the remaining
		// distance, shrinks the scale by 5% and grows the collider by 5% up to 10 per axis; 0.5
		// away moves 0.05.
		if(followDestination!=Vector3.zero){
			float yDest = followDestination.y - transform.localPosition.y;
			float xDest = followDestination.x - transform.localPosition.x;
			
			transform.localPosition = new Vector3(transform.localPosition.x+xDest*0.1f, transform.localPosition.y+yDest*0.1f);

			
			transform.localScale = new Vector3(transform.localScale.x*0.95f, transform.localScale.y*0.95f);
			
			BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
			boxCollider.size = new Vector2(Mathf.Min(boxCollider.size.x+boxCollider.size.x*0.05f, 10f), Mathf.Min(boxCollider.size.y+boxCollider.size.y*0.05f, 10f));
		}
		
		// Destroy if directly off screen (left). For performance
		if(transform.position.x < -2.5f){
			Destroy(this.gameObject);
		}
		
		// Destroy if off screen (up/down)
		if(transform.position.y < -2.5f){
			Destroy(gameObject);
		}
		else if(transform.position.y > 2.5f){
			Destroy(gameObject);
		}
		
		
		// Clamps the object below an optional y limit taken from its info.
		if(Info["limits"] != null && Info["limits"]["y"]!=null){
			if(transform.position.y > Info["limits"]["y"].AsFloat){
				transform.position = new Vector3(transform.position.x,Info["limits"]["y"].AsFloat);
			}
		}
	}
	
	void Update(){
		if(GameStateManager.GetInstance().gameStopped){
			return;
		}
		// Produce more
		foreach(GameObjectFactory factory in factories){
			if(!factory.IsExpired){
				factory.UpdateProduction(Time.deltaTime);	
			}
		}
	}
	
	public void Die(){	
		// Only objects with a positive score count as gobbled, pay cash and trigger the bone
		// animation; every call still removes the object.
		if(scoreValue>0){
			// fishGobbled is used in challenges
			GameStateManager.GetInstance().fishGobbled++;
			GameStateManager.GetInstance().fishGobbledTotal++;
			
			// Send event to gameanalytics
			GA.API.Design.NewEvent("Gobbled_"+GetComponent<SpriteRenderer>().sprite.name);
			GA.API.Design.NewEvent("GobbledFish");
					
			// Update cash
			GameStateManager.GetInstance().PlayerData.UpdateCash(scoreValue);

			gameSceneController.AnimateFishBone();
		}
		StartCoroutine(DeleteSelf());
	}
	
	/// <summary>
	/// Hides the object and disables its collider after a short wait so it cannot be hit again,
	/// then destroys it a second later.
	/// </summary>
	IEnumerator DeleteSelf(){
		// Wait for fish to be hidden before destroying
		yield return new WaitForSeconds(0.03f);
		transform.renderer.enabled=false;
		BoxCollider2D collider = GetComponent<BoxCollider2D>();
		if (collider != null) {
			collider.enabled = false;
		}
		yield return new WaitForSeconds(1f);
		Destroy(gameObject);
	}
	

	public void SetSprite(string spriteName){
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/"+spriteName);
	}
	
	public void SetDeathTrigger(string triggerName){
	}
	
	public void SetScoreValue(int scoreValue){
		this.scoreValue = scoreValue;
	}

	/// <summary>
	/// Gets or sets a public property of this class by name through reflection; fields such as
	/// ObjectType are not found, and the setter needs a property with a set accessor, which the
	/// properties declared here lack.
	/// </summary>
	public object this[string propertyName] {
		get{
			Type myType = typeof(GenericObject);
			PropertyInfo myPropInfo = myType.GetProperty(propertyName); 
			return myPropInfo.GetValue(this, null);  // no parameters
		}
		set { 
			Type myType = typeof(GenericObject);
			PropertyInfo myPropInfo = myType.GetProperty(propertyName); 
			myPropInfo.SetValue(this, value, null);  // no parameters
		}
	}
}
