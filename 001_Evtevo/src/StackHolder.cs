/*
 * Plain record of a name, a type string and a game object.
 */
using UnityEngine;

public class StackHolder {
	public string Name;
	public string Type;
	public GameObject GameObject;
	public StackHolder(string name, string type, GameObject gameObject) {
		Name = name;
		Type = type;
		GameObject = gameObject;
	}
}
