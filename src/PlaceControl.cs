/*
 * Returns a road piece to the pool once it is over 600 units behind the main camera, lowering
 * GroundGenerator's count so a new piece gets spawned.
 */
using UnityEngine;

public class PlaceControl : MonoBehaviour {
	
	private GroundGenerator groundGenerator;
	
	private Transform trans;
	private Transform camTrans;
	
	void Awake() {
		trans = transform;
	}

	void Start () {
		GameObject cam = GameObject.Find("Main Camera");
		groundGenerator = cam.GetComponent<GroundGenerator>();
		camTrans = cam.transform;
	}
	
	void Update () {
		if (trans.position.z < camTrans.position.z - 600f) {
			groundGenerator.setGroundCount(groundGenerator.getGroundCount() - 1);
			ObjectPooling.Despawn(gameObject);
		}
	}
}
