/*
 * Fires bursts of raycast shots while the target is within 60 units and not yet destroyed,
 * lowering the shared currentHP by a distance-based amount. Update reads the distance by level.
 * After a random delay, S decides whether firing is permitted and rolls the next delay and burst
 * length. Shoot runs every 0.2 seconds during a burst, and StopFire ends it. At zero HP an
 * explosion is spawned, explosion halts further firing, and on level 1 Win.win is set.
 */
using UnityEngine;
using System;

public class FireWeapon: MonoBehaviour {

	private float muzzleFlashLength = 0.1f;
	private float maxScale = 0.25f;
	public static float maxHP = 100;
	private System.Random interval;
	private float fireTime;
	public GameObject hitDecal;
	private GameObject decalClone;
	public GameObject GunSmoke;
	public AudioClip shotSound;
	public Light firingLight;
	public GameObject sparksPrefab;
	public GameObject dirtPrefab;
	public GameObject explosionPrefab;
	public GameObject muzzleFlash;
	private float damageAmount;
	public static float currentHP;
	public bool shoot;
	public static bool explosion;
	/// <summary>
	/// s gates scheduling of S: it is cleared while a burst is pending or running, and restored by
	/// StopFire or when permission is refused.
	/// </summary>
	private bool s;
	private float distance;
	/// <summary>
	/// This is the delay before the next S call; it starts at 0.2 s and is re-rolled in S to
	/// between 0.3 and just under 1.5 s.
	/// </summary>
	private float j = 0.2f;

	void Start () {
		explosion = false;
		shoot = false;
		s = true;
		interval = new System.Random();
		currentHP = maxHP;
		muzzleFlash.renderer.enabled = false;
		firingLight.enabled = false;
		
	}
	
	void Update () {
		if(BotControl.lvl == 1){
			distance = BotMission1.distance;
		}
		if(BotControl.lvl == 2){
			distance = PoliceAI.distance;
		}
		if(!explosion){
			if(distance < 60 && s){
				if(!IsInvoking("S")){
					Invoke("S", j);
				}
			}
			if(shoot){
				if(!IsInvoking("Shoot")){
					Invoke("Shoot", 0.2f);
				}
				// StopFire is scheduled once per burst using the fireTime rolled in S, so a burst
				// lasts 0.5 to just under 3 seconds, with shots spaced 0.2 s apart.
				if(!IsInvoking("StopFire")){
					Invoke("StopFire", fireTime);
				}
			}
		}
	}

	void Shoot(){
		if (GunSmoke) {
			Instantiate (GunSmoke, transform.position, transform.rotation);
		}
		muzzleFlash.renderer.enabled = true;
		firingLight.enabled = true;
		if(!IsInvoking("D")){
			Invoke("D", muzzleFlashLength);
		}



		if (shotSound) {
			audio.PlayOneShot(shotSound);
		}

		RaycastHit hit;
		

		Ray fireRay = new Ray(transform.position, transform.forward);
		
		if(Physics.Raycast(fireRay, out hit, 800)){						
			Debug.DrawLine(transform.position, hit.point);
			
			Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
						
			if(hit.transform.tag == "Enemy") {					
				
				hit.transform.SendMessage("ApplyDamage", damageAmount, SendMessageOptions.DontRequireReceiver);
				
				if (sparksPrefab)
					Instantiate(sparksPrefab, hit.point, rotation);

				// Damage falls off with hit distance: under 6 deals 1, then 0.85, 0.7 and 0.55,
				// and 0.35 from 40 onward; e.g. hits at 20 cost 0.7 HP each, so about 143 of them
				// empty 100 HP.
				if(hit.distance < 6)
					damageAmount = 1;
				if(hit.distance >= 6 && hit.distance < 15)
					damageAmount = 0.85f;
				if(hit.distance >= 15 && hit.distance < 30)
					damageAmount = 0.7f;
				if(hit.distance >= 30 && hit.distance < 40)
					damageAmount = 0.55f;
				if(hit.distance >= 40)
					damageAmount = 0.35f;


				currentHP -= damageAmount;
				// Clamping at 0 lets the exact equality test below detect the kill.
				if(currentHP < 0)
					currentHP = 0;
				
				 
				if(currentHP == 0){
					Instantiate(explosionPrefab, hit.point, rotation);
					explosion = true;
					if(BotControl.lvl == 1){
						Win.win = true;
					}
					shoot = false;
					s = false;
				}
			 							
			} else if(hit.transform.tag == "Ground") {
				Instantiate(dirtPrefab, hit.point, rotation);
				decalClone = Instantiate(hitDecal, hit.point, rotation) as GameObject;
				Destroy(decalClone, 5.0f); 
			}
			
		}
	
	}
	

	void D(){
		firingLight.enabled = false;
		muzzleFlash.renderer.enabled = false;
	}

	/// <summary>
	/// Runs once after delay j; if neither consent flag is set, it re-arms s so that Update retries
	/// after another random delay.
	/// </summary>
	void S(){
		s = false;
		if(VehicleControl.fireConsent || PoliceAI.fireConsent){
			shoot = true;
		}
		else{
			s = true;
		}
		// Next(300, 1500) returns 300 to 1499 milliseconds, which is then converted to seconds.
		j = interval.Next(300, 1500);
		j = j*0.001f;
		
		fireTime = interval.Next(500, 3000);
		fireTime = fireTime*0.001f;
	}


	void StopFire(){
		shoot = false;
		s = true;
	}
}
