/*
 * Dynamite-throwing counterpart of the gunman. Queued Throw, Explode, Crash and Reset requests
 * become Animator triggers, one per LateUpdate. Throws go through the shared DynamitePool, with
 * this object's Weapon renderer identifying it as the reserved thrower.
 */
using UnityEngine;
using System.Collections;

public class Guarro2 : MonoBehaviour
{
	private Animator Anim;
	private AnimatorQueue<State> Queue;
	private SpriteRenderer Weapon;
	private ChacalTruck Owner;
	private int Id;
	private Game Game;

	private enum State { Same,Throw,Explode,Crash,Reset };

	public DynamitePool Pool;
	public Transform DynamiteTr;
	
	public void Prepare(Game game,ChacalTruck own)
	{
		Game=game;
		Owner=own;
		Id=Game.GameId;
		Queue=new AnimatorQueue<State>();
		Anim.enabled=true;
		Anim.speed=1;
		
		Pool.Reset();
	}
	
	/* Called by Director: */
	public bool CanThrow()
	{
		return Id==Game.GameId && !Owner.Destroyed() && Game.PlayerRunning() && Pool.IsReady(Weapon);
	}
	
	public void PrepareToThrow()
	{
		Queue.Enqueue(State.Throw);
	}
	
	/* Secuence: */
	public void ThrowDynamite()
	{
		// A stale game id or destroyed truck releases the reservation instead of throwing.
		if(Id!=Game.GameId || Owner.Destroyed() ){
			Pool.CancelThrow(Weapon);
			return;
		}

		Pool.Throw(DynamiteTr.position);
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
		// Ignored while the pool has any thrower reserved, not only this one.
		if(Pool.Throwing()){
			return;
		}
		Queue.Enqueue(State.Explode);
	}

	public void Crash()
	{
		Pool.CancelThrow(Weapon);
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
		State st=Queue.Dequeue();

		switch(st){
		
		case State.Same:
			return;
		
		case State.Throw:
			Anim.SetTrigger("Throw");
			break;
		case State.Explode:
			Anim.SetTrigger("Explode");
			break;
		case State.Crash:
			Anim.SetTrigger("Crash");
			break;
		case State.Reset:
			Anim.ResetTrigger("Explode");
			Anim.ResetTrigger("Throw");
			Anim.SetTrigger("Reset");
			Anim.speed=100;
			break;
		
		}
	}
	
	void Awake()
	{
		Queue=new AnimatorQueue<State>();
		Anim=GetComponent<Animator>();
		Weapon=DynamiteTr.GetComponent<SpriteRenderer>();
	}
}
