/*
 * Moves one spawned game object according to one behaviour definition from JSON. The constructor
 * draws its random parameters once, within each min/max range, scaled by the level speed factor
 * and any obstacleSpeed perk. Execute applies them to the subject's transform on each call and
 * returns itself. It reads previousBehaviour's properties, so a followObject behaviour run earlier
 * stops horizontal drift.
 */
using System.Collections;
using UnityEngine;
using UnityUtils;

public class GenericObjectBehaviour {
  
  private JSONNode behaviour;
  private Hashtable properties;
  /// <summary>
  /// Number of hover steps taken so far, used as the phase of the sine wave.
  /// </summary>
  private int ticks;
  private Level level;
  private GameObject objectToFollow;
  private float levelSpeedFactor = 1f;
  /// <summary>
  /// Perk multiplier on its own, so Execute can combine it with the level's speed factor at the
  /// time of the call.
  /// </summary>
  private float perkSpeedFactor = 1f;

  public Hashtable Properties {
    get { return properties; }
    set { properties = value; }
  }

  public GenericObjectBehaviour(JSONNode behaviour, Level level, GameObject objectToFollow) {
    this.behaviour = behaviour;
    this.level = level;
    this.objectToFollow = objectToFollow;
    this.levelSpeedFactor = level.GetSpeedFactor();

    // The perk percent acts as a multiplier: 1.2 makes the speeds derived below 20% faster.
    if ((string)level.Perk["id"] == "obstacleSpeed") {
      perkSpeedFactor = level.Perk["effect"]["percent"].AsFloat;
      levelSpeedFactor *= level.Perk["effect"]["percent"].AsFloat;
    }

    // Properties
    properties = new Hashtable();
    if ((string)behaviour["id"] == "horizontalMovement") {
      properties["initialhSpeed"] = Random.Range(behaviour["properties"]["hspeed"]["min"].AsFloat, behaviour["properties"]["hspeed"]["max"].AsFloat);
      // hSpeed keeps the scaled value, but Execute moves by initialhSpeed times the level factor
      // read at each call, so later level speed changes still apply.
      properties["hSpeed"] = (float)properties["initialhSpeed"] * levelSpeedFactor;
    } else if ((string)behaviour["id"] == "homing") {
      properties["speed"] = Random.Range(behaviour["properties"]["speed"]["min"].AsFloat, behaviour["properties"]["speed"]["max"].AsFloat) * levelSpeedFactor;
    } else if ((string)behaviour["id"] == "verticalMovement") {
      properties["vSpeed"] = Random.Range(behaviour["properties"]["vspeed"]["min"].AsFloat, behaviour["properties"]["vspeed"]["max"].AsFloat) * levelSpeedFactor;
    } else if ((string)behaviour["id"] == "verticalHovering") {
      // Integer Random.Range excludes its max, hence the +1: min -1 and max 1 yield -1, 0 or 1,
      // and 0 means no hovering.
      properties["direction"] = Random.Range(behaviour["properties"]["direction"]["min"].AsInt, (behaviour["properties"]["direction"]["max"].AsInt + 1));
    } else if ((string)behaviour["id"] == "followObject") {
      properties["follow"] = true;
    } else if ((string)behaviour["id"] == "rotate") {
      properties["rotation"] = Random.Range(behaviour["properties"]["initialRotation"]["min"].AsFloat, behaviour["properties"]["initialRotation"]["max"].AsFloat);
      properties["rotationSpeed"] = Random.Range(behaviour["properties"]["rotationSpeed"]["min"].AsFloat, behaviour["properties"]["rotationSpeed"]["max"].AsFloat);
    }
  }

  public GenericObjectBehaviour Execute(GenericObject subject, GenericObjectBehaviour previousBehaviour) {
    Transform transform = (Transform)subject["transform"];
    float posX = transform.position.x;
    float posY = transform.position.y;

    if ((string)behaviour["id"] == "verticalHovering") {
      JSONNode properties = behaviour["properties"];
      // Amplitude and speed are drawn from their ranges on every call. The y offset is amplitude ×
      // direction × sin(ticks × speed).
      float amplitude = Random.Range(properties["amplitude"]["min"].AsFloat, properties["amplitude"]["max"].AsFloat);
      float speed = Random.Range(properties["speed"]["min"].AsFloat, properties["speed"]["max"].AsFloat) * levelSpeedFactor;
      posY += amplitude * ((int)this.properties["direction"]) * Mathf.Sin(ticks * speed);
      ticks++;
    }

    if (this.properties.ContainsKey("hSpeed")) {
      // Drift is skipped when the previous behaviour has a follow property. A missing Hashtable
      // key reads as null.
      if (previousBehaviour == null || previousBehaviour.Properties["follow"] == null) {
        posX -= (float)this.properties["initialhSpeed"] * level.GetSpeedFactor() * perkSpeedFactor;
      }
    }

    if (this.properties.ContainsKey("vSpeed")) {
      posY += (float)this.properties["vSpeed"];
    }

    if (this.properties.ContainsKey("rotation")) {
      // Rotates about z at rotationSpeed degrees per second.
      transform.Rotate(0f, 0f, Time.deltaTime * (float)this.properties["rotationSpeed"]);
    }

    if ((string)behaviour["id"] == "followObject" && objectToFollow != null) {
      // Places the subject one of its own sprite widths to the right of the followed object.
      posX = objectToFollow.transform.position.x + transform.renderer.bounds.size.x;
    }

    // Only x and y are carried over, so z becomes 0. Homing then translates on top of this
    // position.
    transform.position = new Vector3(posX, posY);

    if ((string)behaviour["id"] == "homing") {
      // The direction toward the player is fixed on the first call, so homing objects travel in a
      // straight line afterwards.
      if (!this.properties.ContainsKey("direction")) {
        Shark shark = GameStateManager.GetInstance().CurrentLevel.Player;
        Vector3 direction = (shark.transform.position - subject.transform.position).normalized;
        this.properties["direction"] = direction;
      }

      subject.transform.Translate((Vector3)this.properties["direction"] * Time.deltaTime * (float)this.properties["speed"]);
    }

    return this;
  }
}
