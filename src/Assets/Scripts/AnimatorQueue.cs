/*
 * Fixed four-slot FIFO queue: Enqueue appends unless the queue is full, in which case it logs and
 * drops the item. Dequeue takes the oldest item by shifting the rest down, and returns default(T)
 * when the queue is empty.
 */
using UnityEngine;
using System.Collections;

public class AnimatorQueue<T>
{
	private const short Capacity=4;
	private T[] Trigger;
	private short Last;	
	
	public AnimatorQueue()
	{
		Last=-1;
		Trigger=new T[Capacity];
	}
	
	public void Enqueue(T ns)
	{
		if(Last<Capacity-1){
			Last++;
			Trigger[Last]=ns;
		} else {
			Debug.Log("Queue overflow!");
		}
	}
	
	public T Dequeue()
	{
		if(Last==-1){
			return default(T);
		}
		T t=Trigger[0];
		for(int i=0;i<Last;i++){
			Trigger[i]=Trigger[i+1];
		}
		Last-=1;

		return t;
	}
}
