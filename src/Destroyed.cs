using UnityEngine;

public class Destroyed : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Once the explosion flag is set, this object moves to the stored wreck pose: BotControl's
		// in level 1, VehicleControl's in level 2.
		if(BotControl.lvl == 1){
			if(FireWeapon.explosion){
				transform.position = BotControl.destroyed;
				transform.rotation = BotControl.des;
			}
		}
		if(BotControl.lvl == 2){
			if(FireWeapon.explosion){
				transform.position = VehicleControl.destroyed;
				transform.rotation = VehicleControl.des;
			}
		}


	}
}
