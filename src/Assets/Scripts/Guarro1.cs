/*
 * Drives a truck gunman's Animator. Shoot, explode, crash and reset requests go into an
 * AnimatorQueue, and LateUpdate applies at most one per frame as a trigger. CanShoot reserves the
 * current spray and sets Shooting. Shoot then spawns that spray at SprayTr and advances SprayNo.
 * Id records Game.GameId at Prepare, so calls after the game id changes don't spawn anything.
 */
using UnityEngine;
using System.Collections;

public class Guarro1 : MonoBehaviour
{
	private Animator Anim;
	private AnimatorQueue<State> Queue;
	private AudioSource Sound;
	private ChacalTruck Owner;
	private Animator[] AnimSpray;
	private bool Shooting;
	private int SprayCount;
	private int SprayNo;
	
	private int Id;
	private Game Game;
	
	private enum State { Same,Shoot,Crash,Explode,Reset };

	public GameObject[] Spray;
	public Transform SprayTr;
	
	public void Prepare(Game game,ChacalTruck own)
	{
		Owner=own;
		Game=game;
		Shooting=false;
		Id=Game.GameId;
		SprayNo=0;
		Anim.enabled=true;
		Anim.speed=1;
		Queue=new AnimatorQueue<State>();
	}
	
	/* Called by Director */
	public bool CanShoot()
	{
		if( !Shooting && Id==Game.GameId && !Owner.Destroyed() && Spray[SprayNo].tag=="Respawn" && Game.PlayerRunning() ){
			AnimSpray[SprayNo].enabled=true;
			AnimSpray[SprayNo].SetTrigger("Reset");
			Shooting=true;
			return true;
		}

		return false;
	}

	public void PrepareToShoot()
	{
		Queue.Enqueue(State.Shoot);
	}

	/* Secuence 1(of 2):*/
	public void Shoot()
	{
		// If the game or truck changed since CanShoot, nothing spawns, but Shooting is still
		// cleared.
		if(Shooting){

			if(Id==Game.GameId && !Owner.Destroyed() ){
				Vector3 p=SprayTr.position;
				Actor a=Game.SpawnEnemyRaw(Spray[SprayNo],p.x,p.y);
				// SprayCount holds the last index after Awake's decrement, so with three sprays
				// SprayNo cycles 0, 1, 2, 0.
				if(SprayNo==SprayCount){
					SprayNo=0;
				}else{
					SprayNo++;
				}
				a.Anim.Play("BulletSpray");
			}
	
			Shooting=false;
		}		
	}
	/* Secuence 2(of 2): */
	public void ShootSound()
	{
		if(!Game.Mute){
			Sound.Play();
		}
	}

	public void Pause()
	{
		Anim.speed=0;
	}
	
	public void Resume()
	{
		Anim.speed=1;
	}

	public void Explode()
	{
		// Explode is ignored while a shot is reserved.
		if(Shooting){
			return;
		}
		Queue.Enqueue(State.Explode);

	}

	public void Crash()
	{
		Shooting=false;
		Queue.Enqueue(State.Crash);
	}
	
	/* Replay signal: */
	public void Restart()
	{
		Queue.Enqueue(State.Reset);
	}

	public void RestartEnd()
	{
		Anim.enabled=false;
	}
	
	void LateUpdate()
	{
		// An empty queue yields State.Same, the enum's zero member, so the frame does nothing.
		State st=Queue.Dequeue();
	
		switch(st){
			
		case State.Same:
			return;
			
		case State.Shoot:
			Anim.SetTrigger("Shoot");
			break;
		case State.Explode:
			Anim.SetTrigger("Explode");
			break;	
		case State.Crash:
			Anim.SetTrigger("Crash");
			break;
		case State.Reset:
			Anim.ResetTrigger("Explode");
			Anim.ResetTrigger("Shoot");
			Anim.SetTrigger("Reset");
			// Speed 100 rushes through the reset animation; Prepare sets it back to 1.
			Anim.speed=100;
			break;
		
		}
	}
	
	void Awake()
	{
		Queue=new AnimatorQueue<State>();
		Anim=GetComponent<Animator>();
		Sound=GetComponent<AudioSource>();
		SprayCount=Spray.Length;
		AnimSpray=new Animator[SprayCount];
		for(int i=0;i<SprayCount;i++){
			AnimSpray[i]=Spray[i].GetComponent<Animator>();
		}
		SprayCount--;
	}
}
