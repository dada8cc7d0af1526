using UnityEngine;

public class IgnoreCollider : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	void FixedUpdate(){

		// Runs every physics step, so the ignore pair is set again each step; on level 2 it is
		// undone once FireWeapon.explosion turns true, letting the player vehicle hit this collider
		// from then on.
		if (BotControl.lvl!=2 || (BotControl.lvl==2 && !FireWeapon.explosion)) {
			Physics.IgnoreCollision(VehicleControl.ignored , this.collider);
		} else {
			Physics.IgnoreCollision(VehicleControl.ignored , this.collider, false);
		}

		if (BotControl.lvl==1 && !FireWeapon.explosion) {
						Physics.IgnoreCollision(BotMission1.ignored , this.collider);
				} else if (BotControl.lvl==1) {
						Physics.IgnoreCollision(BotMission1.ignored , this.collider, false);
				}

		if (BotControl.lvl==2 && !FireWeapon.explosion) {
			Physics.IgnoreCollision(PoliceAI.ignored , this.collider);
		} else if (BotControl.lvl==2) {
			Physics.IgnoreCollision(PoliceAI.ignored , this.collider, false);
		}

		// Levels 3 to 6 ignore their bots regardless of FireWeapon.explosion; only levels 1 and 2
		// check it.
		if (BotControl.lvl==3) {
			Physics.IgnoreCollision(BotAI.ignored , this.collider);
		}

		if (BotControl.lvl==4) {
			Physics.IgnoreCollision(PoliceBotAI1.ignored , this.collider);
			Physics.IgnoreCollision(PoliceBotAI2.ignored , this.collider);
			Physics.IgnoreCollision(PoliceBotAI3.ignored , this.collider);
		}

		if (BotControl.lvl==5) {
			Physics.IgnoreCollision(BotMission3.ignored , this.collider);
		}	

		if (BotControl.lvl==6) {
			Physics.IgnoreCollision(PoliceBotM3.ignored , this.collider);
		}	
	}
}
