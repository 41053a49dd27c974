// The start: the host's part of the engine. It registers the scenes, opens SplashScreen and runs
// typed commands from standard input, one a line, until quit or the end of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(){
		PlayerPrefs.FilePath = "game.prefs";
		Scenes.Register();
		Host.LoadScene("SplashScreen");
		string line;
		// The loop stops at end of input (ReadLine returns null) or at a line reading "quit" once
		// trimmed; any other line, blank ones included, goes to Run.
		while((line = Console.ReadLine())!=null && line.Trim()!="quit"){
			try{
				// With a limit of 4, the fourth entry holds the rest of the line, spaces included:
				// "call Obj Say hello world" gives words[3] = "hello world".
				Run(line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries));
			}
			catch(Exception e){
				// A missing word or a number that won't parse throws here; the message is printed
				// and the next line is read.
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	public static IEnumerable<GameObject> Objects(){
		return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>();
	}

	static void Run(string[] words){
		// A blank line splits to an empty array and maps to "", which does nothing.
		switch(words.Length==0 ? "" : words[0]){
			case "wait":
				Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "press":
				Input.SetKey(words[1], true);
				// One step with the key down and one with it up, so a key check sees both the
				// press and the release.
				Host.Step();
				Input.SetKey(words[1], false);
				Host.Step();
				break;
			case "hold":
				Input.SetKey(words[1], true);
				Host.Run(float.Parse(words[2], CultureInfo.InvariantCulture));
				Input.SetKey(words[1], false);
				Host.Step();
				break;
			case "tap":
				Input.SetMouseButton(0, true);
				Host.Step();
				Input.SetMouseButton(0, false);
				Host.Step();
				break;
			case "call":
				string[] target = words[1].Split('#');
				// "name#n" picks the nth active object of that name, counting from 1: "Label#2"
				// takes index 1; no "#" takes the first; a number past the end, or 0, gives null.
				GameObject go = Objects().Where(o => o.activeInHierarchy && o.name==target[0]).ElementAtOrDefault(target.Length > 1 ? int.Parse(target[1]) - 1 : 0);
				if(go==null){
					Console.WriteLine("no active object " + words[1]);
					break;
				}
				if(words.Length > 3){
					// Only a four-word line carries an argument, passed as a single string.
					go.SendMessage(words[2], words[3]);
				}
				else{
					go.SendMessage(words[2]);
				}
				Host.Step();
				break;
			case "labels":
				foreach(GameObject o in Objects().Where(o => o.activeInHierarchy && o.GetComponent<UILabel>()!=null)){
					Console.WriteLine(o.name + ": " + o.GetComponent<UILabel>().text);
				}
				break;
			case "objects":
				Console.WriteLine(string.Join(", ", Objects().Where(o => o.activeInHierarchy).Select(o => o.name)));
				break;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}
}
