/*
 * Collects players and serialises them as a JSON object whose players array holds each player's
 * node.
 */
using System.Collections.Generic;
using UnityEngine;

public class World {

	private List<Player> players;

	public World() {
		players = new List<Player>();
	}

	public List<Player> Players { get { return players; } }

	public void AddPlayer(Player player) {
		players.Add(player);
	}

	public JSONNode ToJSONNode() {
		JSONNode jsonNodeWorld = JSONNode.Parse("{}");
		jsonNodeWorld["players"] = JSONNode.Parse("[]");

		for (int i = 0; i < players.Count; ++i) {
			// Keys are the index as text ("0", "1" and so on), in list order.
			jsonNodeWorld["players"][i.ToString()] = players[i].ToJSONNode();
		}

		return jsonNodeWorld;
	}

	public override string ToString () {
		return ToJSONNode().ToString();
	}
}
