/*
 * Spins world about Y by one degree per call of f, which Update queues whenever none is pending.
 */
using UnityEngine;

public class MenuRotation : MonoBehaviour {
	
	public GameObject world;
	private float angle;
	private Vector3 worldAngle;
	
	void Start () {
		worldAngle.y = 0;
	}
	
	void Update () {
		if (!IsInvoking("f"))
			Invoke("f", 0.001f);
	}
	
	void f(){
		worldAngle.y++;
		world.transform.eulerAngles = worldAngle;
	}
}
