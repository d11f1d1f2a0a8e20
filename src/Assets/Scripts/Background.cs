/*
 * Scrolls a strip of pooled prefab chunks laid side by side under this object's transform. Build
 * gathers the prefabs of every BackgroundPack component into flat arrays, gives each pack its
 * index range, and sizes the chunk slots. A pack's Activate sets the GetNext picker and the range
 * through SetParams. Restart and Scroll then fill slots by calling NextPrefab and then
 * SpawnPrefab. When the leftmost chunk scrolls fully past, it is returned to Pool, the others
 * shift left, a new chunk spawns on the right and Notify fires. Subclasses react to GameSignal in
 * Syncronize, mostly by activating another pack.
 */
using UnityEngine;

public abstract class BackgroundPack : MonoBehaviour
{
	public GameObject[] PrefabList;
	
	/// <summary>
	/// Inclusive index range of this pack's prefabs within the owner's flat Prefab array, filled in
	/// by Build.
	/// </summary>
	internal int First;
	internal int Last;
	internal Background Owner;
	
	public virtual void AwakeBegin()
	{
		
	}
	
	public abstract void Activate();

}

public class BackgroundPrefab : MonoBehaviour
{
	/// <summary>
	/// With RandomSpace off the slot width is Width+SpaceMin. With it on, the width is drawn per
	/// spawn between Width+SpaceMin and Width+SpaceMax.
	/// </summary>
	public float Width;
	public bool RandomSpace;
	public float SpaceMin;
	public float SpaceMax;
}

public class Background : MonoBehaviour
{
	public bool Enabled;
	public float PositionY;
	public float PositionZ;
	public float ScrollSpeed;
	
	internal int Index;
	/// <summary>
	/// Count of prefabs in the active range not currently spawned. NextRandom draws among them and
	/// SpawnPrefab decrements it.
	/// </summary>
	internal int Available;
	/// <summary>
	/// When set, the next Scroll call does nothing except clear it.
	/// </summary>
	internal bool FixedX;
	internal BackgroundPack[] Pack;
	internal float Y;
	internal BackgroundChange Notify;
	/// <summary>
	/// Returns the prefab index to spawn next, or -1 when none is free (see NextSequential and
	/// NextRandom).
	/// </summary>
	internal BackgroundNext GetNext;
	internal Transform Pool;
	
	internal static Game Game;

	
	private GameObject Root;
	private Transform tRoot;
	private GameObject[] Chunk;
	private Transform[] tChunk;
	private float[] ChunkWidth;
	private int ChunkCount;
	private AudioSource[] ChunkSound;
	private float[] ChunkMaxVol;	
	
	
	private GameObject[] Prefab;
	private float[] PrefabWidthMin;
	private float[] PrefabWidthMax;
	private AudioSource[] PrefabAudio;
	private int PrefabCount;
	private int FirstPrefab;
	private int LastPrefab;
	private int Current;
	
	/// <summary>
	/// Number of live chunks that carry an AudioSource. Volume updates in Scroll run only while
	/// this is positive.
	/// </summary>
	private int Clips;
	
	public static void Prepare(Game game)
	{
		Game=game;
	}
	
	/// <summary>
	/// Moves the root left by mv*ScrollSpeed. Example: root at x=-1.9, first chunk width 2, step
	/// 0.2 gives x=-2.1, which is below -2. The root then moves to -0.1 and the first chunk is
	/// recycled.
	/// </summary>
	public void Scroll(float mv)
	{
		if(!Root.activeSelf){
			return;
		}
		if(FixedX){
			FixedX=false;
			return;
		}

		Vector3 p=tRoot.position;
		float x=p.x-mv*ScrollSpeed;
		if(x<-ChunkWidth[0]){

			tRoot.position=new Vector3(x+ChunkWidth[0],p.y,p.z);
			tChunk[0].parent=Pool;
			Chunk[0].SetActive(false);
			Available++;
			int i;
			int l=ChunkCount-1;
			// Chunks are laid out left to right from local x=-5, each centred half its width past
			// the previous edge. Restart uses the same layout.
			float px=-5;
			
			if(ChunkSound[0]!=null){
				Clips--;
			}

			float chunkWidth;
			float halfWidth;
			for(i=0;i<l;i++){
				
				chunkWidth=ChunkWidth[i+1];
				halfWidth=chunkWidth/2;
				px+=halfWidth;
				Chunk[i]=Chunk[i+1];
				tChunk[i]=tChunk[i+1];
				tChunk[i].localPosition=new Vector3(px,0,0);
				ChunkWidth[i]=chunkWidth;
				ChunkSound[i]=ChunkSound[i+1];
				ChunkMaxVol[i]=ChunkMaxVol[i+1];
				px+=halfWidth;
			}

			// The new chunk fills the last slot, right after the shifted ones.
			float w=NextPrefab();
			px+=w/2;
			SpawnPrefab(l,px,w);

			if(Notify!=null){
				Notify();
			}
		}else{

			tRoot.position=new Vector3(x,p.y,p.z);
		}

	
		// A chunk plays at full ChunkMaxVol while its span covers world x=0, and fades linearly to
		// silence over 5 units beyond its nearer edge. Example: a left edge at x=2 gives vol =
		// max*(5-2)/5 = 0.6*max.
		if(Clips>0){
			
			AudioSource sound;
			float audioVol;
			for(int i=0;i<ChunkCount;i++){
				sound=ChunkSound[i];
				audioVol=ChunkMaxVol[i];
				if(sound!=null){

					if(!sound.isPlaying){
						sound.Play();
					}

					float px=tChunk[i].position.x;
					float halfWidth=ChunkWidth[i]/2;
					px-=halfWidth;
					float vol;
					if(px>0){
						if(px>5){
							vol=0;
						}else{
							vol=audioVol*(5-px)/5;
						}
					}else{
						px+=halfWidth*2;
						if(px<0){
							if(px<-5){
								vol=0;
							}else{
								vol=audioVol*(5+px)/5;
							}
						}else{
							vol=audioVol;
						}
					}
					
					sound.volume=vol;
				}				
			}
		}
	}
	
	/// <summary>
	/// Releases every chunk, lets Pack[0] reset GetNext and the range, then refills all slots from
	/// x=-5. Build must already have run.
	/// </summary>
	public void Restart()
	{	
		Vector3 p=tRoot.position;
		tRoot.position=new Vector3(0,p.y,p.z);

		for(int i=0;i<ChunkCount;i++){
			if(Chunk[i]!=null){
				tChunk[i].parent=Pool;
				Chunk[i].SetActive(false);
			}
		}
		
		Pack[0].Activate();
		
		// The whole range counts as free here because all chunks were just released. Each
		// SpawnPrefab then takes one off.
		Available=LastPrefab-FirstPrefab+1;
		Clips=0;
		Index=FirstPrefab;
		float px=-5;
		float w;
		float halfWidth;
		for(int i=0;i<ChunkCount;i++){
			w=NextPrefab();
			halfWidth=w/2;
			px+=halfWidth;
			SpawnPrefab(i,px,w);
			px+=halfWidth;
		}
		
		Root.SetActive(Enabled);
	}


	
	public void Mute(bool mu)
	{
		for(int i=0;i<ChunkCount;i++){
			if(ChunkSound[i]!=null){
				ChunkSound[i].mute=mu;	
			}
		}
	}
	
	public float GetFirstChunkWidth()
	{
		return ChunkWidth[0];
	}
	
	public float GetPositionX()
	{
		return tRoot.position.x;
	}
	
	public float GetLastChunkPositionX()
	{
		int i=ChunkCount-1;
		return tChunk[i].position.x+ChunkWidth[i]/2;
	}
	
	public void SetPositionX(float x)
	{
		Vector3 p=tRoot.position;
		tRoot.position=new Vector3(x,p.y,p.z);
	}

	public void HideLastChunk()
	{
		Chunk[ChunkCount-1].SetActive(false);
	}

	public void SetParams(BackgroundNext nx,int fp,int lp)
	{
		GetNext=nx;
		FirstPrefab=fp;
		LastPrefab=lp;
		// Unlike Restart, this subtracts ChunkCount, counting the slots as already occupied by
		// prefabs from the range.
		Available=LastPrefab-FirstPrefab-ChunkCount+1;
		Index=FirstPrefab;
	}
	
	public void SetLimits(int fp,int lp)
	{
		FirstPrefab=fp;
		LastPrefab=lp;
		Available=LastPrefab-FirstPrefab-ChunkCount+1;
		Index=FirstPrefab;
	}
	

	/// <summary>
	/// Must run before Restart or Scroll, and after Prepare, because Initialize reads Game.yBorder.
	/// </summary>
	public void Build()
	{
		Root=gameObject;
		tRoot=Root.transform;
		Pool=tRoot.parent;
		FixedX=false;
		
		Pack=GetComponents<BackgroundPack>();
		int p=Pack.Length;
		PrefabCount=0;
		int i;
		for(i=0;i<p;i++){
			PrefabCount+=Pack[i].PrefabList.Length;
		}
		Prefab=new GameObject[PrefabCount];
		PrefabWidthMin=new float[PrefabCount];
		PrefabWidthMax=new float[PrefabCount];
		PrefabAudio=new AudioSource[PrefabCount];
		
		int cnt=0;

		BackgroundPrefab bp;
		float px;
		float px2;

		Initialize();

		float minWidth=float.PositiveInfinity;
		
		for(int k=0;k<p;k++){
			
			BackgroundPack bpk=Pack[k];
			bpk.Owner=this;
			bpk.AwakeBegin();

			GameObject[] pck=bpk.PrefabList;
			int l=pck.Length;
			int firstPrefab=cnt;
			
			for(i=0;i<l;i++){
				
				bp=pck[i].GetComponent<BackgroundPrefab>();
				px=bp.Width;
				// Example: Width 2 and SpaceMin 0.5 give a minimum slot width of 2.5.
				if(bp.RandomSpace){
					px2=px+bp.SpaceMin;
					PrefabWidthMin[cnt]=px2;
					PrefabWidthMax[cnt]=px+bp.SpaceMax;
				}else{
					px+=bp.SpaceMin;
					PrefabWidthMin[cnt]=px;
					PrefabWidthMax[cnt]=px;
					px2=px;
				}
				Prefab[cnt]=pck[i];		
				PrefabAudio[cnt]=Prefab[cnt].GetComponentInChildren<AudioSource>();
				Prefab[cnt].SetActive(false);

				if(px2<minWidth){
					minWidth=px2;
				}				
				cnt++;
			}
			
			bpk.First=firstPrefab;
			bpk.Last=cnt-1;
			
		}
		
		// Enough slots to span 10 units with the narrowest slot, plus one. A minWidth of 2.5 gives
		// ceil(4)+1 = 5 slots.
		int maxChunks=(int)Mathf.Ceil(10/minWidth)+1;

		tRoot.position=new Vector3(0,Y,PositionZ);
		Chunk=new GameObject[maxChunks];
		tChunk=new Transform[maxChunks];
		ChunkWidth=new float[maxChunks];
		ChunkSound=new AudioSource[maxChunks];
		ChunkMaxVol=new float[maxChunks];
		ChunkCount=maxChunks;	

	}

	public virtual void Initialize()
	{
		
		Y=PositionY-Game.yBorder;
	}
	
	public virtual void Syncronize(GameSignal s){}


	/// <summary>
	/// Offers the cyclic Index only if that prefab isn't already showing; otherwise returns -1.
	/// </summary>
	internal int NextSequential()
	{		
		if(Prefab[Index].activeSelf){
			return -1;
		}

		return Index;
	}
	
	/// <summary>
	/// Returns the s-th inactive prefab of the range, or -1 if fewer than s+1 are inactive.
	/// </summary>
	internal int NextRandom()
	{
		int s=Random.Range(0,Available);
		for(int i=FirstPrefab;i<=LastPrefab;i++){
			
			if(!Prefab[i].activeSelf){
				if(s==0){
					return i;
				}
				s--;
			}
		}
		return -1;
	}

	/// <summary>
	/// Stores the picker's choice in Current, advances Index cyclically over [FirstPrefab,
	/// LastPrefab], and returns the slot width for Current.
	/// </summary>
	private float NextPrefab()
	{
		Current=GetNext();

		Index++;
		if(Index>LastPrefab){
			Index=FirstPrefab;
		} 
		
		float w=PrefabWidthMin[Current];
		if(PrefabWidthMin[Current]!=PrefabWidthMax[Current]){
			w+=Random.value*(PrefabWidthMax[Current]-w);
		} 
		
		return w;
	}


	/// <summary>
	/// Uses Current from the preceding NextPrefab, so the two calls must stay paired in that order.
	/// Sound starts at volume 0 and Scroll fades it in.
	/// </summary>
	private void SpawnPrefab(int ix,float x,float w)
	{
		Prefab[Current].SetActive(true);
		Chunk[ix]=Prefab[Current];
		tChunk[ix]=Chunk[ix].transform;
		tChunk[ix].parent=tRoot;
		tChunk[ix].localPosition=new Vector3(x,0,0);
		ChunkWidth[ix]=w;
		AudioSource sound=PrefabAudio[Current];
		ChunkSound[ix]=sound;
		if(sound==null){
			ChunkMaxVol[ix]=0;
		}else{
			ChunkMaxVol[ix]=sound.volume;
			sound.mute=Game.Mute;
			sound.volume=0;
			Clips++;
		}

		Available--;
	}
}

public class CloudControl : Background
{
	public override void Initialize()
	{
		// Clouds scale PositionY by yBorder instead of subtracting it.
		Y=PositionY*Game.yBorder;
	}
	
	public override void Syncronize(GameSignal s)
	{
		switch(s){
		case GameSignal.BeginWorld02:
			gameObject.SetActive(false);
			break;
		case GameSignal.EndExitWorld02:
			gameObject.SetActive(true);
			break;
		}
	}
}

public class FarControl : Background
{
	public override void Syncronize(GameSignal s)
	{
		switch(s){
		case GameSignal.BeginWorld02:
			Pack[1].Activate();
			gameObject.SetActive(false);
			break;
		case GameSignal.EndExitWorld02:
			gameObject.SetActive(true);
			break;
		case GameSignal.SetWorld03:
			Pack[1].Activate();
			break;
		case GameSignal.ResetWorld03:
			Pack[0].Activate();
			break;
		case GameSignal.BeginWorld04:
			Pack[0].Activate();
			break;
		case GameSignal.Restart:
			Pack[0].Activate();
			break;
		}
    }
}

public class FloorControl : Background
{
	public float SpaceTop;
	public float SpaceBottom;
	public float MetroFrontHeight;
	
	/// <summary>
	/// Pack indices follow the order GetComponents returns, so the components' order on the object
	/// matters. Notify is pointed at the handler for each world.
	/// </summary>
	public override void Syncronize(GameSignal s)
	{
		switch(s){
			
		case GameSignal.Start:
			Notify=Game.World;
			break;
		case GameSignal.EndWorld01:
			Pack[1].Activate();
			break;
		case GameSignal.BeginWorld02:
			Game.WorldChanged();
			Notify=Game.World02;
			Game.World02();
			// Pack[1] must be a MetroPack for this cast.
			MetroPack mp=(MetroPack)Pack[1];
			mp.Begin();
			break;
		case GameSignal.EndWorld02:
			mp=(MetroPack)Pack[1];
			mp.End();
			break;
		case GameSignal.BeginExitWorld02:
			Pack[2].Activate();
			break;
		case GameSignal.SetWorld03:
			Pack[2].Activate();
			Game.WorldChanged();
			break;
		case GameSignal.ResetWorld03:
			Pack[0].Activate();
			break;
		case GameSignal.BeginWorld03:
			Game.WorldChanged();
			Notify=Game.World03;
			Game.World03();
			break;
		case GameSignal.BeginWorld04:
			Pack[3].Activate();
			Notify=Game.World04;
			break;
		case GameSignal.Restart:
			Pack[0].Activate();
			break;
		}
	}
}

public class FloorPack : BackgroundPack
{
	public override void Activate()
	{
		Owner.SetParams(Owner.NextSequential,First,Last);
	}
}

public class FrontControl : Background
{
	public override void Syncronize(GameSignal s)
	{
		switch(s){
		case GameSignal.BeginWorld02:
			gameObject.SetActive(false);
			break;
		case GameSignal.EndExitWorld02:
			gameObject.SetActive(true);
			break;
		case GameSignal.BeginWorld04:
			Pack[1].Activate();
			break;
		}
	}
}

/// <summary>
/// Shows the child "Front10" on enable when Game's DayLight is below 0.5, and hides it on disable.
/// </summary>
public class FrontLights : MonoBehaviour
{
	private GameObject Light;
	
	private void Awake()
	{
		Light=transform.FindChild("Front10").gameObject;
	}
	
	private void OnEnable()
    {
		Game g=Game.Instance;
		if(g!=null && g.DayLight<0.5f){
			Light.SetActive(true);
		}
		
	}
	
	private void OnDisable()
    {
		Light.SetActive(false);
	}
}
