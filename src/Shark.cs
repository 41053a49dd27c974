/*
 * Drives the player's swimmer in the game scene. Start builds its health, sprite, animator,
 * colliders, factories and controls from the selected player's class properties, then applies
 * traits and challenge requirements. Each frame Update drains health, ticks debuffs, factories and
 * followers, then rebuilds scale, position, speed and suction from player attributes against
 * snapshots taken at the end of Start. FixedUpdate turns input into vertical velocity, caps height
 * at sea level and freezes the body while the game is stopped. Child SharkCollider components call
 * TriggerCollision, and its switch trigger replaces this shark through UnpauseAfterSeconds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityUtils;

public class Shark : MonoBehaviour {

  public Shark SharkPrefab;
  public GameObject genericObjectPrefab;

  public GameSceneController Controller;

  public float Speed = 1f;
  /// <summary>
  /// Horizontal speed. Distance grows by ten times this value per second.
  /// </summary>
  public float xSpeed = 1f;
  public float xSpeedInitial = 1f;
  /// <summary>
  /// While this is zero or less, any key press starts the game.
  /// </summary>
  public float distance = 0f;

  public CircleCollider2D suctionCollider;

  /// <summary>
  /// Vertical swim value that FixedUpdate turns into velocity. Positive values push up unless
  /// gravity is reversed.
  /// </summary>
  private float acceleration;
  private float health = 100f;
  private float healthMax = 100f;
  /// <summary>
  /// Health change per second, negative for a drain. It is rebuilt each frame from the class rate
  /// and healthRegen.
  /// </summary>
  private float healthIncreasePerSecond = -10f;
  private float gravity = 1f;
  /// <summary>
  /// Gravity before attributes are added. A challenge's gravity requirement replaces the default of
  /// 1.
  /// </summary>
  private float baseGravity = 1f;
  private float localScaleX = 1;
  private float localScaleY = 1;
  private float localScaleZ = 1;
  /// <summary>
  /// Seconds of immunity to hits at the start. Update counts it down.
  /// </summary>
  private float invincibleTimer = 3;

  private JSONNode controls;
  private JSONNode healthCollisions;
  private Hashtable healthModifiers;
  private List<Debuff> debuffs;
  private List<GenericObject> followers;
  private List<GameObjectFactory> factories;
  /// <summary>
  /// Gravity scale captured in Start and restored on every unpaused physics step, because pauses
  /// set it to 0.
  /// </summary>
  private float rigidbodyGravityScale;
  private Challenge challenge;
  private bool isDead = false;
  /// <summary>
  /// Set by a switch trigger. While true, FixedUpdate slides the sprite left and fades it out.
  /// </summary>
  private bool isLeaving;

  public bool reverseGravity;
  private bool reverseGravityOnCollision;
  private bool isGrowthActive;

  private float initialGravity;
  private float initialSuctionRadius;
  private float initialHealthIncreasePerSecond;

  private Vector3 initialPosition;
  /// <summary>
  /// Snapshot that UpdatePropertiesFromPlayer scales from, so attribute effects don't compound from
  /// frame to frame.
  /// </summary>
  private Vector3 initialScale;
  private float elapsedTime;

  private Shark subShark;
  public Shark SubShark {
    get { return subShark; }
  }
  
  public bool IsDead {
    get { return isDead; }
    set { isDead = value; }
  }

  public float Health {
    get { return health; }
  }

  public float HealthMax {
    get { return healthMax; }
  }

  public Hashtable HealthModifiers {
    get { return healthModifiers; }
  }

  /// <summary>
  /// Per-run counters stored as strings in a JSON object. They are sent to analytics on death.
  /// </summary>
  private JSONNode sessionStats;

  private bool isSwimming;

  private Player selectedPlayer;
  private PlayerData playerData;
  
  // Use this for initialization
  void Start() {
    debuffs = new List<Debuff>();
    followers = new List<GenericObject>();
    factories = new List<GameObjectFactory>();
    healthModifiers = new Hashtable();

    sessionStats = JSONNode.Parse("{}");
    sessionStats["collisions"] = "0";
    sessionStats["fishEaten"] = "0";
    sessionStats["seaweedEaten"] = "0";

    // A secondary player, set by a switch, takes priority. Otherwise the selected player is used,
    // or a generated one is stored as the selected player.
    if (GameStateManager.GetInstance().SecondaryPlayer == null) {
      if (GameStateManager.GetInstance().SelectedPlayer != null) {
        selectedPlayer = GameStateManager.GetInstance().SelectedPlayer;
      } else {
        selectedPlayer = PlayerFactory.GeneratePlayer();
        GameStateManager.GetInstance().SelectedPlayer = selectedPlayer;
      }
    } else {
      selectedPlayer = GameStateManager.GetInstance().SecondaryPlayer;
    }

    // Colliders are added first so that a Suction entry replaces suctionCollider before its radius
    // is snapshotted below.
    AddColliders();

    challenge = GameStateManager.GetInstance().SelectedChallenge;
    xSpeed = selectedPlayer.ClassProperties["hspeed"].AsFloat;
    xSpeedInitial = xSpeed;

    JSONNode healthAttr = selectedPlayer.ClassProperties["health"];
    health = healthAttr["initial"].AsFloat;
    healthMax = healthAttr["max"].AsFloat;
    healthCollisions = healthAttr["increase"]["collisions"];

    // Only the first shark moves to the class start position. A replacement keeps the position it
    // was spawned at.
    if (GameStateManager.GetInstance().SecondaryPlayer == null) {
      gameObject.transform.position = new Vector3(selectedPlayer.ClassProperties["startPosition"]["x"].AsFloat, selectedPlayer.ClassProperties["startPosition"]["y"].AsFloat);
    }

    Animator animator = this.GetComponent<Animator>();
    this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/" + (string)selectedPlayer.ClassProperties["sprite"]);
    animator.name = (string)selectedPlayer.ClassProperties["animator"];
    // Assigns an instantiated copy of the class's animator controller from Resources/Animations.
    RuntimeAnimatorController runtimeAnimatorController = (RuntimeAnimatorController) Instantiate(Resources.Load("Animations/" + (string)selectedPlayer.ClassProperties["animator"]));

    animator.runtimeAnimatorController = runtimeAnimatorController;

    playerData = GameStateManager.GetInstance().PlayerData;
    playerData.DecreaseAttributesGeneration("trait", 10);
    // Properties are reset before traits and challenge requirements add theirs below.
    playerData.ResetProperties();
    playerData.TriggerAbilities("onstart");

    // Update player properties from traits
    foreach (DictionaryEntry entry in selectedPlayer.Traits) {
      JSONNode trait = (JSONNode)entry.Value;
      playerData.UpdateProperties(trait["properties"], "trait");
    }

    // Builds one factory per entry in the class's factories list. Update advances each one until
    // it expires.
    foreach (JSONNode factory in selectedPlayer.ClassProperties["factories"].Childs) {
      GameObjectFactory gof = new GameObjectFactory(Controller.currentLevel, factory["id"], genericObjectPrefab, true, new GameObject[0], this.gameObject);
      factories.Add(gof);
    }
    
    // Control tuning (hold mode, boost, gain, reduction, animation speed) comes from the Controls
    // dictionary by the class's scheme. A challenge may replace it below.
    controls = DictionaryManager.Instance.Get("Controls")["data"][(string)selectedPlayer.ClassProperties["control_scheme"]];
    
    // Each requirement key that is present turns its effect on. The reverseGravity,
    // reverseGravityOnCollision and growth keys only need to exist.
    if (challenge != null && challenge.Info["requirements"] != null) {
      if (challenge.Info["requirements"]["gravity"] != null) {
        baseGravity = challenge.Info["requirements"]["gravity"]["amount"].AsFloat;
      }

      if (challenge.Info["requirements"]["controls"] != null) {
        SetControls(challenge.Info["requirements"]["controls"]);
      }

      if (challenge.Info["requirements"]["properties"] != null) {
        playerData.UpdateProperties(challenge.Info["requirements"]["properties"], "challenge");
      }

      if (challenge.Info["requirements"]["reverseGravity"] != null) {
        reverseGravity = true;
      }

      if (challenge.Info["requirements"]["reverseGravityOnCollision"] != null) {
        reverseGravityOnCollision = true;
      }

      if (challenge.Info["requirements"]["growth"] != null) {
        isGrowthActive = true;
      }
    }

    rigidbodyGravityScale = GetComponent<Rigidbody2D>().gravityScale;

    // The maxHealth attribute scales both values as a fraction: 0.2 turns health 50 and max 100
    // into 60 and 120.
    health += playerData.GetAttributeValue("maxHealth") * health;
    healthMax += playerData.GetAttributeValue("maxHealth") * healthMax;

    // Initial properties before update
    initialGravity = GetComponent<Rigidbody2D>().gravityScale;
    // Taken after all setup, just before the first attribute pass, so every later pass multiplies
    // these fixed bases.
    initialScale = transform.localScale;
    initialPosition = transform.localPosition;
    initialSuctionRadius = suctionCollider.radius;
    initialHealthIncreasePerSecond = healthAttr["increase"]["seconds"].AsFloat;

    UpdatePropertiesFromPlayer();
  }

  // Update is called once per frame
  void Update() {
    // Checked before the stopped test, so a key press can start the game while it is stopped.
    if (Input.anyKey && distance <= 0) {
      Controller.StartGame();
    }

    // While stopped, nothing below runs, so timers, health, debuffs and distance all freeze.
    if (GameStateManager.GetInstance().gameStopped) {
      return;
    }

    elapsedTime += Time.deltaTime;
    invincibleTimer -= Time.deltaTime;
    UpdateHealth(Time.deltaTime);

    foreach (Debuff debuff in debuffs) {
      debuff.Update(Time.deltaTime);
    }
    
    foreach (GameObjectFactory gameObjectFactory in factories) {
      if (!gameObjectFactory.IsExpired) {
        gameObjectFactory.UpdateProduction(Time.deltaTime);
      }
    }

    // Each sucked-in object is handed a target 27 units to the right of the shark's local
    // position.
    foreach (GenericObject follower in followers) {
      follower.FollowVector(new Vector3(transform.localPosition.x + 27, transform.localPosition.y));
    }

    // Growth challenge shrinks the shark by 0.1% per frame, frame-rate dependent, through the
    // snapshot UpdatePropertiesFromPlayer scales from.
    if (isGrowthActive) {
      initialScale = new Vector3(initialScale.x * 0.999f, initialScale.y * 0.999f, initialScale.z);
    }

    // Space fires keypress abilities on release, not on press.
    if (Input.GetKeyUp("space")) {
      playerData.TriggerAbilities("keypress", "space");
    }

    playerData.TriggerAbilities("currentHealthValue");
    playerData.TriggerAbilities("healthLoss");

    // Once dead, attributes stop applying and xSpeed falls by 1 per second.
    if (!isDead) {
      UpdatePropertiesFromPlayer();
    } else {
      xSpeed -= Time.deltaTime;
    }

    // At xSpeed 1.5, a 0.02 s frame adds 0.3 to distance.
    distance += Time.deltaTime * (xSpeed * 10);
  }

  private void UpdatePropertiesFromPlayer() {
    // healthRegen shrinks the drain proportionally: a base of -10 with regen 0.3 gives -10 - 0.3 ×
    // -10 = -7 per second.
    healthIncreasePerSecond = initialHealthIncreasePerSecond - playerData.GetAttributeValue("healthRegen") * initialHealthIncreasePerSecond;

    // A challenge's required gravity is the base the attribute adds to.
    gravity = baseGravity + playerData.GetAttributeValue("gravity");
    initialGravity *= gravity;

    // Update scale from player properties
    // "scale" attribute: all axes
    float scaleAll = playerData.GetAttributeValue("scale", "all");
    // Each axis factor is 1 plus that axis's scale attribute plus the all-axes one: x 0.1 and all
    // 0.2 give 1.3 times the snapshot.
    float scaleFactorX = (1 + (playerData.GetAttributeValue("scale", "x") + scaleAll));
    float scaleFactorY = (1 + (playerData.GetAttributeValue("scale", "y") + scaleAll));

    localScaleX = initialScale.x * scaleFactorX;
    localScaleY = initialScale.y * scaleFactorY;
    localScaleZ = initialScale.z * (1 + (playerData.GetAttributeValue("scale", "z") + scaleAll));

    transform.localScale = new Vector3(localScaleX, localScaleY, localScaleZ);

    // Update position from player properties
    float xPosition = Mathf.Max(-192, initialPosition.x * (1 + playerData.GetAttributeValue("position", "x")));
    transform.localPosition = new Vector3(xPosition, transform.localPosition.y, transform.localPosition.z);

    // Update xSpeed from player
    xSpeed = selectedPlayer.ClassProperties["hspeed"].AsFloat * (1 + playerData.GetAttributeValue("xSpeed"));
    xSpeed += elapsedTime / 100;

    // Update animation speed
    GetComponent<Animator>().speed = xSpeed * 2;

    if (controls["allowHold"].AsBool && Input.anyKey) {
      GetComponent<Animator>().speed = GetComponent<Animator>().speed * 2;
    }

    // Radius 2 with vacuum 0.5 becomes 3, and the suction object then sits 0.3 ahead of the shark.
    suctionCollider.radius = initialSuctionRadius * (1 + playerData.GetAttributeValue("vacuum"));
    suctionCollider.transform.position = new Vector3(transform.position.x + suctionCollider.radius * 0.1f, transform.position.y);
  }

  void FixedUpdate() {
    // Kept outside the stopped check, because a switch stops the game while this shark leaves.
    if (isLeaving) {
      transform.position = new Vector3(transform.position.x - 0.03f, transform.position.y);
      Color c = GetComponent<SpriteRenderer>().color;
      GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, c.a - Time.deltaTime);
    }

    if (!GameStateManager.GetInstance().gameStopped) {
      GetComponent<Rigidbody2D>().gravityScale = rigidbodyGravityScale;
      GetComponent<Animator>().enabled = true;
      float oldAcceleration = acceleration;

      bool allowHold = controls["allowHold"].AsBool;
      Animator animator = GetComponent<Animator>();

      // Update swimming
      if (!isDead && Can("swim")) {
        // Hold schemes swim while any key is down and tap schemes on a left-click press. Any touch
        // counts under either scheme.
        if ((allowHold && Input.anyKey) || (!allowHold && Input.GetMouseButtonDown(0) || Input.touchCount > 0)) {
          // A tap cancels any downward acceleration before gain is added.
          if (!allowHold && acceleration < 0) {
            acceleration = 0;
          }

          if (!isSwimming) {
            isSwimming = true;
          }

          // Negative acceleration gets the initial boost. Below y 0.7 input adds gain, and at or
          // above 0.7 it subtracts the reduction.
          if (acceleration < 0) {
            acceleration += controls["initialBoost"].AsFloat;
          } else if (transform.position.y < 0.7f) {
            acceleration += controls["accelerationGain"].AsFloat;
          } else {
            acceleration -= controls["accelerationReduction"].AsFloat;
          }
        } else {
          animator.speed = controls["normalAnimationSpeed"].AsFloat;
          // Without input, acceleration falls by reduction times gravity, so higher gravity sinks
          // faster.
          acceleration -= controls["accelerationReduction"].AsFloat * gravity;
          isSwimming = false;
        }
      } else {
        animator.speed = controls["normalAnimationSpeed"].AsFloat;
        acceleration -= controls["accelerationReduction"].AsFloat * gravity;
        isSwimming = false;
      }

      // A swim debuff or death zeroes acceleration. Out of water, the shark only jitters
      // vertically by up to 0.015 units.
      if (!Can("swim") || isDead) {
        acceleration = 0;

        // Shark out of water
        if (!Can("swim")) {
          transform.position = new Vector3(transform.position.x, transform.position.y + UnityEngine.Random.Range(-0.015f, 0.015f));
        }
      }

      // Velocity is written only when acceleration changed. A gravityDirection of -2 gives a y
      // factor of -1, flipping the direction.
      if (oldAcceleration != acceleration) {
        if (!reverseGravity) {
          GetComponent<Rigidbody2D>().velocity = new Vector3(0, 1 + playerData.GetAttributeValue("gravityDirection")) * acceleration;
        } else {
          GetComponent<Rigidbody2D>().velocity = new Vector3(0, -1) * acceleration;
        }
      }

      float seaLevel = GetSeaLevel();

      // Above sea level, the shark is clamped there and its upward acceleration is dropped.
      if (transform.position.y > seaLevel) {
        transform.position = new Vector3(transform.position.x, seaLevel);
        acceleration = 0;
      }
    } else {
      // Paused: no gravity, no animation, no motion.
      GetComponent<Rigidbody2D>().gravityScale = 0;
      GetComponent<Animator>().enabled = false;
      this.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0);
    }
  }

  private bool IsInvincible() {
    return (invincibleTimer > 0);
  }

  /// <summary>
  /// Default 0.7 plus any challenge seaLevel offset: an offset of -0.2 gives 0.5.
  /// </summary>
  private float GetSeaLevel() {
    float seaLevel = 0.7f;

    if (challenge != null && challenge.Info["requirements"] != null && challenge.Info["requirements"]["seaLevel"] != null) {
      seaLevel += challenge.Info["requirements"]["seaLevel"].AsFloat;
    }

    return seaLevel;
  }

  /// <summary>
  /// On each call at or below zero health, ondeath abilities fire. Only the first such call marks
  /// death and sends the three session counters as analytics design events.
  /// </summary>
  private void UpdateHealth(float deltaTime) {
    health += deltaTime * healthIncreasePerSecond;

    GetComponent<Animator>().SetFloat("HealthPercent", (health / healthMax));

    if (health <= 0) {
      playerData.TriggerAbilities("ondeath");
    }

    if (health <= 0 && !isDead) {
      isDead = true;

      GA.API.Design.NewEvent("Game:GameSession:Collisions", sessionStats["collisions"].AsFloat);
      GA.API.Design.NewEvent("Game:GameSession:FishEaten", sessionStats["fishEaten"].AsFloat);
      GA.API.Design.NewEvent("Game:GameSession:seaweedEaten", sessionStats["seaweedEaten"].AsFloat);
    }
  }

  /// <summary>
  /// True unless some debuff blocks the action. An exception during the loop is logged, and the
  /// result gathered so far is returned.
  /// </summary>
  private bool Can(string action) {
    bool can = true;
    try {
      foreach (Debuff debuff in debuffs) {
        can = can && !debuff.IsDebuffOn(action);
      }
    } catch (Exception e) {
      Debug.Log(e.Message);
    }
    
    return can;
  }

  /// <summary>
  /// Replaces the control tuning by scheme name. FixedUpdate reads it on every step.
  /// </summary>
  public void SetControls(string controlsName) {
    controls = DictionaryManager.Instance.Get("Controls")["data"][controlsName];
  }

  /// <summary>
  /// Acts on one collider entry of a touched object by its trigger: eat, hit, suck, floor, heal,
  /// paper or switch.
  /// </summary>
  public void TriggerCollision(GenericObject obj, JSONNode collider) {
    string trigger = collider["trigger"];

    // Fish and seaweed counts go to the challenge as eat progress. Every eaten type changes health
    // by its collision amount.
    if (trigger == "eat") {
      obj.Die();
      if (obj.ObjectType == "fish" || obj.ObjectType == "seaweed") {
        string stat = obj.ObjectType + "Eaten";
        sessionStats[stat] = (sessionStats[stat].AsInt + 1).ToString();
        if (challenge != null) {
          challenge.SetProgress("eat", obj.ObjectType, sessionStats[stat].AsInt);
        }
      }
      health += healthCollisions[obj.ObjectType].AsFloat;
    } else if (trigger == "hit") {
      // Hits during the opening immunity seconds are ignored entirely, including their debuffs.
      if (IsInvincible()) {
        return;
      }
      sessionStats["collisions"] = (sessionStats["collisions"].AsInt + 1).ToString();
      health += healthCollisions[obj.ObjectType].AsFloat;

      GenericObjectCollider objectCollider = new GenericObjectCollider(collider["tag"], trigger, collider["debuffs"]);
      foreach (JSONNode debuff in objectCollider.Debuffs.Childs) {
        debuffs.Add(new Debuff(debuff["id"], debuff["duration"].AsFloat, debuff["type"]));
      }

      // With this challenge requirement, each counted hit flips gravity.
      if (reverseGravityOnCollision) {
        reverseGravity = !reverseGravity;
      }
    } else if (trigger == "suck") {
      // Update steers followers toward the shark every frame.
      followers.Add(obj);
    } else if (trigger == "floor") {
      HitFloor();
    } else if (trigger == "heal") {
      // The unit picks the heal method by name.
      Heal(collider["amount"].AsFloat, collider["unit"]);
    } else if (trigger == "paper") {
      // Records the object's paper id with the value 1.
      playerData.papers[(string)obj.Info["paper"]] = 1;
      obj.Die();
    } else if (trigger == "switch") {
      // The game waits while this shark leaves; then a shark of the object's class takes over.
      GameStateManager.GetInstance().SecondaryPlayer = PlayerFactory.GeneratePlayer(new List<string>(), obj.Info["class"]);
      GameStateManager.GetInstance().gameStopped = true;
      isLeaving = true;
      StartCoroutine(UnpauseAfterSeconds(collider["seconds"].AsFloat, obj));
    }
  }

  /// <summary>
  /// Reverses acceleration and damps it to 30%, with a floor of 0.5: -2 becomes 0.6, and 1 becomes
  /// -0.3 and then 0.5.
  /// </summary>
  public void HitFloor() {
    acceleration *= -0.3f;

    if (acceleration < 0.5f) {
      acceleration = 0.5f;
    }
  }

  public void Heal(float amount, string unit) {
    // Calls the public method named Heal plus the unit through reflection, so the unit Percent
    // calls HealPercent.
    this.GetType().GetMethod("Heal" + unit).Invoke(this, new object[] { amount });
  }

  /// <summary>
  /// Adds amount as a fraction of the max, capped at one full max, but health itself isn't capped:
  /// 0.3 with a max of 120 adds 36.
  /// </summary>
  public void HealPercent(float amount) {
    health += Mathf.Min(amount * healthMax, healthMax);
  }

  private IEnumerator UnpauseAfterSeconds(float seconds, GenericObject genericObject) {
    yield return new WaitForSeconds(seconds);

    // Unity's null check is also true for a destroyed object. The replacement takes over the
    // distance, controller and prefab, becomes the controller's and level's player, resumes the
    // game and hides this shark.
    if (genericObject != null) {
      isLeaving = false;
      Vector3 pos = genericObject.transform.position;
      Destroy(genericObject.gameObject);

      subShark = (Shark)Instantiate(SharkPrefab, pos, Quaternion.identity);
      subShark.transform.parent = this.transform.parent;
      subShark.transform.localScale = new Vector3(20, 20);
      subShark.transform.position = pos;
      subShark.distance = this.distance;
      subShark.Controller = Controller;
      subShark.SharkPrefab = SharkPrefab;
      Controller.SwitchPlayer(subShark);
      GameStateManager.GetInstance().CurrentLevel.Player = subShark;
      subShark.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
      subShark.gameObject.SetActive(true);
      GameStateManager.GetInstance().gameStopped = false;

      this.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// For each bounding entry, finds the child named by its id and adds each listed collider type by
  /// name if missing. It then sets the circle's centre and radius or the box's centre and size. The
  /// circle on the Suction child becomes suctionCollider.
  /// </summary>
  private void AddColliders() {
    if (selectedPlayer.ClassProperties["bounding"] != null) {
      foreach (JSONNode collidersDef in selectedPlayer.ClassProperties["bounding"].Childs) {
        GameObject o = transform.Find(collidersDef["id"]).gameObject;

        foreach (JSONNode colliderDef in collidersDef["colliders"].Childs) {
          if (o.GetComponent(colliderDef["id"]) == null) {
            o.AddComponent(colliderDef["id"]);
          }

          if (colliderDef["radius"] != null) {
            CircleCollider2D collider = o.GetComponent<CircleCollider2D>();
            collider.center = new Vector3(colliderDef["center"]["x"].AsFloat, colliderDef["center"]["y"].AsFloat);
            collider.radius = colliderDef["radius"].AsFloat;

            if ((string)collidersDef["id"] == "Suction") {
              suctionCollider = collider;
            }
          } else if (colliderDef["size"] != null) {
            BoxCollider2D collider = o.GetComponent<BoxCollider2D>();
            collider.center = new Vector3(colliderDef["center"]["x"].AsFloat, colliderDef["center"]["y"].AsFloat);
            collider.size = new Vector3(colliderDef["size"]["x"].AsFloat, colliderDef["size"]["y"].AsFloat);
          }
        }
      }
    }
  }
}
