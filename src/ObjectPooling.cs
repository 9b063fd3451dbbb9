/*
 * Reuses GameObjects instead of creating and destroying them. Three static lists run in parallel,
 * and index i in each describes one instance: its prefab's name hash, the object, and its
 * VehicleControl, which is null for prefabs without one. Despawn only deactivates, which frees the
 * object for the next Spawn of that prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPooling : MonoBehaviour {
	
	public static List<int> hashList = new List<int>();
	public static List<GameObject> objList = new List<GameObject>();
	public static List<VehicleControl> vcScriptList = new List<VehicleControl>();
	
	
	public static int preloadCount = 0;
	
	public static void Despawn(GameObject obj) {
		obj.SetActive(false);
	}
	
	public static GameObject Spawn(GameObject original, Vector3 position, Quaternion rotation) {
		// Instances are matched by prefab name hash, so prefabs sharing a name share instances;
		// the search is linear over the whole pool.
		int searchHash = original.name.GetHashCode();
		GameObject spawnObject = null;
		for (int i = 0; i < hashList.Count; i++) {
			if (hashList[i] == searchHash && !objList[i].activeSelf) {
				spawnObject = objList[i];
				spawnObject.transform.position = position;
				spawnObject.transform.rotation = rotation;
				spawnObject.SetActive(true);
				break;
			}
		}
		
		if (spawnObject != null) return spawnObject;
		
		spawnObject = (GameObject)Instantiate(original, position, rotation);
		
		vcScriptList.Add(spawnObject.GetComponent<VehicleControl>());
		hashList.Add(original.name.GetHashCode());
		objList.Add(spawnObject);		
		return spawnObject;
	}
	
	public static void Preload(GameObject original, int count) {
		for (int i = 0; i < count; i++) {
			preloadCount++;
			GameObject spawnObject = (GameObject)Instantiate(original, Vector3.zero, Quaternion.identity);
			spawnObject.SetActive(false);
			vcScriptList.Add(spawnObject.GetComponent<VehicleControl>());
			hashList.Add(original.name.GetHashCode());
			objList.Add(spawnObject);
		}
	}
	/// <summary>
	/// All three lists are emptied together so their indices stay aligned.
	/// </summary>
	public static void ClearAll() {
		vcScriptList.Clear();
		for (int i = 0; i < objList.Count; i++) {
			GameObject.DestroyObject(objList[i]);
		}
		objList.Clear();
		hashList.Clear();
	}
}
