/*
 * Tandem platforms that, when prepared, place a randomly chosen enemy (and, for TrajineraTandem3,
 * an obstacle) on top at an anchor offset, and record them in Child.
 */
using UnityEngine;

public class TrajineraTandem2 : Actor
{
	public GameObject[] EnemyList;
	public Transform Anchore;
	
	public float xAdjust;
	public float yAdjust;
	
	public override void Prepare(Transform tr,float x,float y,float z)
	{
		base.Prepare(tr,x,y,z);
		
		GameObject g=Game.RandomActor(EnemyList);
		
		if(g==null){
			return;
		}

		Actor a=g.GetComponent<Actor>();
		Vector3 an=Anchore.position;
		// x offsets the actor's Left edge from the anchor by xAdjust; y sits it at this actor's
		// Top plus yAdjust.
		a.Prepare(Anchore,an.x-xAdjust-a.Left,
		          Trans.position.y+Top+yAdjust,0);
		
		Child=new Actor[1];
		Child[0]=a;
	}
}


public class TrajineraTandem3 : TrajineraTandem2
{
	public GameObject[] ObstacleList;
	public Transform AnchoreObst;
	public float xAdjustObst;
	private int Obstacles;

	public override void Prepare(Transform tr,float x,float y,float z)
	{
		base.Prepare(tr,x,y,z);
		
		// The obstacle is added only when an enemy left Child set. Child is then rebuilt with the
		// enemy first.
		if(Child==null){
			return;
		}

		GameObject g=Game.RandomActor(ObstacleList);
		
		if(g==null){
			return;
		}
		
		Actor a=g.GetComponent<Actor>();
		Vector3 an=AnchoreObst.position;
		a.Prepare(AnchoreObst,an.x-xAdjustObst-a.Left,
		          Trans.position.y+Top+yAdjust,0);

		Actor b=Child[0];
		Child=new Actor[2];
		Child[0]=b;
		Child[1]=a;
	}
}
