/*
 * Shares dynamite actors among throwers, one thrower at a time. IsReady reserves a free cartridge
 * and picks TNT or Money at random for both the hand and the projectile. Throw spawns the
 * cartridge and releases the reservation, while CancelThrow releases it without spawning.
 */
using UnityEngine;

public class DynamitePool : MonoBehaviour
{
	private static Game Game;
	private int CartdrigeCount;
	private int Cartdrige;

	private SpriteRenderer Thrower;
	private Animator[] Anim;
	private SpriteRenderer[] Weapon;

	public GameObject[] Dynamite;
	public Sprite Money;
	public Sprite TNT;
	
	public static void Prepare(Game game)
	{
		Game=game;
	}
	
	public void Reset()
	{
		Thrower=null;
	}
	
	public bool IsReady(SpriteRenderer trw)
	{
		if(Thrower!=null){
			return false;
		}

		// A cartridge is free when its tag is "Respawn". The first free one stays in Cartdrige for
		// the following Throw.
		Cartdrige=0;
		while(Cartdrige<CartdrigeCount){
			
			if(Dynamite[Cartdrige].tag=="Respawn"){
				Anim[Cartdrige].enabled=true;
				Anim[Cartdrige].SetTrigger("Reset");
				Thrower=trw;
				if(Random.Range(0,2)==0){
					Thrower.sprite=TNT;
				}else{
					Thrower.sprite=Money;
				}
				Weapon[Cartdrige].sprite=Thrower.sprite;
				return true;
			}
			Cartdrige++;
		}

		return false;
	}
	
	public void CancelThrow(SpriteRenderer trw)
	{
		if(Thrower==trw){
			Thrower=null;
		}
	}
	
	public void Throw(Vector3 p)
	{
		if(Thrower==null){
			return;
		}

		Game.SpawnEnemyRaw(Dynamite[Cartdrige],p.x,p.y);
		
		Thrower=null;
	}
	
	public bool Throwing()
	{
		return (Thrower!=null);
	}
	
	void Awake()
	{
		CartdrigeCount=Dynamite.Length;
		Anim=new Animator[CartdrigeCount];
		Weapon=new SpriteRenderer[CartdrigeCount];

		for(int i=0;i<CartdrigeCount;i++){
			Anim[i]=Dynamite[i].GetComponent<Animator>();
			Weapon[i]=Dynamite[i].GetComponentInChildren<SpriteRenderer>();
		}
	}
}
