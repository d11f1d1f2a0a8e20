/*
 * Dynamite actor that, when prepared, becomes a dynamic body. On trigger contact it does one of
 * four things: passes player hits to Actor, flies back when a kicking Chacal meets it, damages
 * Chacal or the truck and plays the crash, or stops and bounces off anything else.
 */
using UnityEngine;

public class Dynamite : Actor
{
	private ChacalTruck TruckScr;
	private Chacal ChacalScr;
	
	public GameObject Truck;
	public GameObject Chacal;
	public AudioClip sHit;

	public override void Prepare(Transform tr,float x,float y,float z)
	{
		base.Prepare(tr,x,y,z);

		Speed=0.1f;
		Body.velocity=new Vector3(0,0);
		Body.isKinematic=false;
	}
	
	public override void Die()
	{
		Speed=-1.8f;

		Sound[0].mute=Game.Mute;
		Game.EnableCollider(Colliders,true);
	}
	
	protected override void Awake()
	{
		TruckScr=Truck.GetComponent<ChacalTruck>();
		ChacalScr=Chacal.GetComponent<Chacal>();
		base.Awake();
	}
	
	public override void Restart()
	{
		Body.velocity=new Vector3(0,0);
		Body.isKinematic=true;

		base.Restart();
	}
	
	protected override void OnTriggerEnter2D(Collider2D co)
	{
		if(co.tag=="Player"){
			base.OnTriggerEnter2D(co);
			return;
		}
		
		if(co.tag=="Chacal"){

			if(ChacalScr.Kicking()){
				Score=true;
				Speed=0.1f;
				Sound[0].Play();
				return;
			}

			ChacalScr.TakeDamage();
			Hit();
			return;
		}
		if(co.gameObject==Truck){
			TruckScr.TakeDamage();
			Hit();
			return;
		}
		// Once kinematic it ignores further non-player contacts, so Bounce fires once until
		// Prepare makes the body dynamic again.
		if(Body.isKinematic){
			return;
		}
		Body.velocity=new Vector3(0,0);
		Body.isKinematic=true;
		Anim.SetTrigger("Bounce");
	}
	
	private void Hit()
	{
		if(!Game.Mute){
			Sound[0].clip=sHit;
			Sound[0].Play();
		}
		Game.EnableCollider(Colliders,false);
		Anim.ResetTrigger("Reset");
		Anim.SetTrigger("Crash");
	
		Speed=-1;
	}

	private void EndHit()
	{
		Speed=1;
	}
}
