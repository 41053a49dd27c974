using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program afresh for each test as the start does (scenes registered, SplashScreen
/// open, nothing saved unless a file is named), then drives it with frames and input. A script
/// error, which the engine prints and goes on from, fails the test.
/// </summary>
public abstract class GameTest : System.IDisposable {
	protected readonly List<string> Printed = new List<string>();

	protected GameTest(){
		Restart(null);
	}

	protected void Restart(string prefsFile){
		PlayerPrefs.FilePath = prefsFile;
		Host.Reset();
		typeof(GameStateManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host.Print = Printed.Add;
		Random.seed = 3;
		Scenes.Register();
		Host.LoadScene("SplashScreen");
		Host.Step();
	}

	public void Dispose(){
		Assert.DoesNotContain(Printed, line => line.StartsWith("[error]"));
	}

	protected static GameStateManager State { get { return GameStateManager.GetInstance(); } }
	protected static PlayerData Data { get { return State.PlayerData; } }
	protected static GameSceneController Game { get { return Find<GameSceneController>("GameSceneController"); } }
	protected static JSONNode Table(string name){ return DictionaryManager.Instance.Get(name)["data"]; }

	protected static void Open(string scene){
		Host.LoadScene(scene);
		Host.Run(0.1f);
	}

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	protected static string Label(string name){ return Find<UILabel>(name).text; }

	protected static void Call(Component target, string method, string arg = null){
		target.SendMessage(method, arg);
		Host.Step();
	}

	protected static void Call(string name, string method, string arg = null){
		Call(GameObject.Find(name).transform, method, arg);
	}

	protected static void Press(string key){
		Input.SetKey(key, true);
		Host.Step();
		Input.SetKey(key, false);
		Host.Step();
	}

	protected static List<T> All<T>() where T : Component {
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
	}

	protected static List<T> Children<T>(Component parent) where T : Component {
		return parent.transform.Cast<Transform>().Select(t => t.GetComponent<T>()).Where(c => c != null).ToList();
	}

	/// <summary>
	/// A run of a shark of the class with exactly these traits, started with a key press.
	/// </summary>
	protected static Shark StartRun(string classId = "Nakii", params string[] traits){
		List<string> others = Table("Traits").Childs.Select(t => (string)t["id"]).Where(id => !traits.Contains(id)).ToList();
		State.SelectedPlayer = PlayerFactory.GeneratePlayer(traits.ToList(), classId, others);
		Open("Game");
		Press("space");
		Host.Step();
		return Game.player;
	}

	/// <summary>
	/// A run of the challenge on the tile of that index, started from the challenges scene.
	/// </summary>
	protected static void StartChallenge(int tile){
		Open("ChallengesScene");
		Call(All<ChallengeNumberPanelController>()[tile], "OnClicked");
		Call("InfoPanel", "OnGoClicked");
		Host.Run(0.1f);
		Press("space");
	}

	/// <summary>
	/// An object of the GameObjects table made the way a factory makes it, standing still at a
	/// point in front of the shark's mouth (dx 0.12) or elsewhere.
	/// </summary>
	protected static GenericObject Spawn(string id, Shark shark, float dx = 0.12f){
		GameObject go = (GameObject)Object.Instantiate(Game.genericObject, Vector3.zero, Quaternion.identity);
		go.transform.parent = Camera.main.transform;
		GameObjectFactory factory = new GameObjectFactory(Game.currentLevel, "fishFactory", Game.genericObject, false, new GameObject[0]);
		typeof(GameObjectFactory).GetMethod("ProduceObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(factory, new object[]{ go, JSONNode.Parse("{\"id\":\"" + id + "\"}"), null });
		go.transform.position = shark.transform.position + new Vector3(dx, 0f);
		return go.GetComponent<GenericObject>();
	}

	protected static void RunUntil(System.Func<bool> done, float seconds){
		for(int frame = 0; frame < seconds / 0.02f && !done(); frame++){
			Host.Step();
		}
	}
}
