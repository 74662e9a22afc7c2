/*
 * Holds at most one tangible object.
 */
using UnityEngine;

public class TangibleObjectsManager : MonoBehaviour {
	private ITangibleObject _tangibleObject;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stores only when the slot is empty, so a second add is ignored until RemoveTangibleObject
	/// clears the slot.
	/// </summary>
	public void AddTangibleObject(ITangibleObject tangibleObject){
		if(_tangibleObject == null){
			this._tangibleObject = tangibleObject;
		}
	}

	public bool IsTangibleObjectPresent(){
		if(this._tangibleObject != null){
			return true;
		}else{
			return false;
		}
	}

	public ITangibleObject GetTangibleObject(){
		return this._tangibleObject;
	}

	public void RemoveTangibleObject(){
		this._tangibleObject = null;
	}


}
