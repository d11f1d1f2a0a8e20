/*
 * ReplaceableCoin swaps its sprite and reward on Replace, and Restore puts back the values
 * captured in Awake. Surprise asks Game for its gift type on contact, shows the matching sprite
 * and then reverts its Type.
 */
using UnityEngine;

public class ReplaceableCoin : Actor
{
	public Sprite Replacement;
	public int NewReward;

	private SpriteRenderer Img;
	private Sprite OldSprite;
	private int OldReward;
	
	public void Replace()
	{
		Img.sprite=Replacement;
		Reward=NewReward;
	}

	public void Restore()
	{
		Img.sprite=OldSprite;
		Reward=OldReward;
	}

	protected override void Awake()
	{
		base.Awake();

		Img=GetComponentInChildren<SpriteRenderer>();
		OldReward=Reward;
		OldSprite=Img.sprite;
	}
}


public class Surprise : PowerUp
{
	public Sprite[] GiftObject;
	public ActorType[] GiftType;
	public SpriteRenderer Selected;
	private int Posibilities;

	protected override void Awake()
	{
		base.Awake();

		Posibilities=GiftObject.Length;
	}

	protected override void OnTriggerEnter2D(Collider2D co)
	{
		// Type briefly becomes the gift so base handling acts on it, then resets so the next
		// contact draws again. With no matching GiftType, Selected keeps its last sprite.
		Type=Game.SurpriseType();

		for(int i=0;i<Posibilities;i++){
			if(GiftType[i]==Type){
				Selected.sprite=GiftObject[i];
				break;
			}
		}

		base.OnTriggerEnter2D(co);
		Type=ActorType.Surprise;
	}
}
