using UnityEngine;
using System.Collections;

public class MetroPack : BackgroundPack
{
  public GameObject[] pTop;
  public GameObject[] pWall;
  public GameObject[] pFront;
  public GameObject pStationSign;
  public GameObject pStationSign2;
  public GameObject pFloor1;
  public GameObject pFloor2;
  public GameObject pFloorTransition;
  public GameObject pTopTransition;
  public GameObject pStepMetro;
  public GameObject pStairTriggerDn;
  public GameObject pStairTriggerUp;

  internal int StairBlocks;

  private GameObject Exit;
  private GameObject Entrance;

  private float StairLength;
  private float StairHeight;
  private int StepCount;
  private float StepHeight;

  private StairTrigger Up;
  private StairTrigger Down;

  private float TotalWidth;

  //--- Inicialización

  // El prefab debe de ser más ancha que el campo de juego
  // comenzar el borde izquierdo en el borde de la pantalla
  // ignorando el desplazamiento de la cámara.

  // Generar un array de prefabs diferentes al incial
  // del estilo del prefab.
  // En lugar de add o instantiate se rellena
  // el Array.

  public override void AwakeBegin ()
  {
    Game gme = Game.Instance;

    FloorControl fCtl = (FloorControl)Owner;
    // oy feeds StairHeight. Example: StairHeight 2 truncates to 11 steps of about 0.182 high, so
    // StairLength is 3.3 and SlfB is 0.66.
    float oy = fCtl.PositionY;

    // Se situa la escalera en el hueco dejado sobre el fondo
    StairHeight = (gme.yBorder + oy)*2 - fCtl.SpaceBottom;

    // Pasos de 0.18m para una escalera de acceso al metro debe de medir 2m
    // 0.18 = 2/11. Es ligeramente superior a la establecida por normativa
    // 0.17m de hueca y 0.30 de huella. La normativa puede ser mas estrecha
    // grosor[(2*p)+h]=(60 a 63) - sin embargo esta aumentada en 0.02m
    //          el tubo por el que circulamos
    StepCount = (int)(StairHeight / 0.18f);

    // Altura de cada escalon
    StepHeight = StairHeight / StepCount;

    // Se calcula la anchura de la escalera. En este caso, la normativa asigna 80
    //    la anchura del hueco equivalente a la de la salida esta aumentada
    //    ligeramente a 90 (0.09m) y la huella a 0.3 por escalon.
    //
    // De este modo, la profundidad es mayor que la altura de un piso (2.65-2.85m)
    StairLength = (StepCount * 0.3f);

    // El perímetro del la escalera se aumentará una cantidad tal que
    // la escalera ocupe un numero de bloques entero. De esta manera la
    // terminación de las secciones se ajustará a pantallas enteras.
    //
    // El espacio sobrante lo rellenarán las secciones intermedias, metiendose
    // bajo el suelo de la habitación
    float SlfB = StairLength / 5;

    // StairBlocks, - anchura de la escalera en bloques de la sección
    //               acotada por la escalera de salida
    //               acotada por la de acceso
    StairBlocks = (int)SlfB;

    // Rounds up: 0.66 becomes 1 and an exact 2.0 stays 2, so TotalWidth is a whole number of
    // 5-unit blocks.
    if (SlfB > StairBlocks)
      StairBlocks++;

    // La anchura total de la escalera es
    //
    //     Longitud de la escalera de salida
    //                     +
    //     Anchura de la sección intermedia
    //                     +
    //     Longitud de la escalera de entrada
    //
    // El fondo desciende desde el punto en que aparece la entrada hasta alcanzar
    // los 3*altura, donde inicia el sonido del metro y enlaza con la salida

    TotalWidth = StairBlocks * 5;

    // Buble de inicialización
    GameObject Pfb, Inst;
    Transform Tfm;
    Renderer Rdr;

    FloorControl mwc = GetComponent<FloorControl>();
    // Slot 0 takes the entrance and slot lwf the exit, so PrefabList needs at least two entries.
    // The list limits are last indexes, not lengths.
    int lwf = PrefabList.Length - 1,
        lw = 0,   // Contador que recorre la lista de paredes
        ltp = 0,  // Contador que recorre la lista de tejados
        lfr = 0,  // Contador que recorre la lista de fachadas
        lwl = pWall.Length - 1,  // Limite recorrido lista paredes
        ltl = pTop.Length - 1,   // Limite recorrido lista tejados
        lfl = pFront.Length - 1; // Limite recorrido lista fachadas

    // hgt is the gap left between the top and bottom spaces. Walls are stretched by hgt/6 and
    // centred yh2 below the top space.
    float exy = gme.yBorder,
          hgt = (exy * 2f) - mwc.SpaceTop - mwc.SpaceBottom,
          scl = hgt / 6f,
          yh2 = hgt / 2f,
          ptop  = -oy - (mwc.SpaceTop / 2f),
          pwall = -oy - mwc.SpaceTop - yh2,
          pfnt  = pwall - yh2 - mwc.SpaceBottom + (fCtl.MetroFrontHeight / 2f);

    // Fills slots 1 to lwf-1 with 5-unit blocks. The wall, top and front lists cycle
    // independently, so lists of different lengths vary the combinations.
    for (int lf = 1; lf < lwf; lf++)
    {
      // Se crea un nuevo prefab para la escena.
      Pfb = new GameObject("Metro"+(lf-1));
      Tfm = Pfb.transform;
      Tfm.parent = Owner.Pool;

      // Se traslada al array de prefabs sin instanciar
      PrefabList[lf] = Pfb;

      BackgroundPrefab bpfb = Pfb.AddComponent<BackgroundPrefab>();
      bpfb.Width = 5f;

      BuildChild(pWall[lw], 0f, pwall, scl, Tfm);
      BuildChild(pTop[ltp], 0f, ptop, 1f, Tfm);
      Inst = BuildChild(pFront[lfr], 0f, pfnt, 1f, Tfm);
      Rdr = Inst.GetComponent<Renderer>();
      // Fronts draw at order 1 and steps at order 2, above them.
      Rdr.sortingOrder = 1;

      if (lw == lwl)
        lw = 0;
      else
        lw++;

      if (ltp == ltl)
        ltp = 0;
      else
        ltp++;

      if (lfr == lfl)
        lfr = 0;
      else
        lfr++;
      // Se reinicia el bluce y se pasa al siguiente elemento del array
      // Al alcanzar el final se continua con el primer elemento del array
    }//--- Inicialización de la pared y techo

    // Escaleras de acceso a las vias del metro
    PrefabList[0] = BuildStairs (true, "Entrance", mwc, hgt, yh2, scl, oy,
                                 ptop, pwall, pfnt,
                                 lwl, ltl, lfl);

    // BuildStairs also stores Entrance, Exit, Down and Up, which Activate and the coroutines rely
    // on.
    PrefabList[lwf] = BuildStairs (false, "Exit",  mwc, hgt, yh2, scl, oy,
                                 ptop, pwall, pfnt,
                                 lwl, ltl, lfl);

  }

  // El primer bloque son las escaleras de acceso
  // El segundo los bloques genericos, y el último las escaleras de salida
  public override void Activate ()
  {
    // The exit slot starts outside the range. Triggers are re-armed because they switch off their
    // collider when they fire.
    Owner.SetLimits(First, Last-1);
    Up.Reset();
    Down.Reset();
  }

  public void Begin()
  {
    // Index survives the SetLimits call, which now also leaves out the entrance slot.
    int pos = Owner.Index;
    Owner.SetLimits(First+1, Last-1);
    Owner.Index = pos;
  }

  public void End()
  {
    Owner.SetLimits(First, Last);
    Owner.Index = Last;
  }

  //--- Funciones auxiliares de inicialización

  private GameObject BuildChild(GameObject p, float x, float y, float s, Transform tra)
  {
    GameObject inst = Instantiate(p);

    // Keeps the prefab's name rather than the "(Clone)" one Unity gives.
    inst.name = p.name;

    Transform child = inst.transform;
    child.parent = tra;
    child.localPosition = new Vector3(x, y, 0f);
    // Only y is scaled: walls get scl and every other piece gets 1.
    child.localScale = new Vector3(1f, s, 1f);

    return inst;
  }

  // nam, nombre del prefab
  // mwc, fuente de las partes del prefab
  // hgt, altura del hueco disponible
  // exy, mitad del alto del hueco
  // scl, escala de la pared y techo para rellenar el hueco
  // pflr, posición y del suelo
  // ptop, posición y del techo
  // pwal, posición y de la pared
  // pfnt, posición y del muro delantero
  // wl, tl, fl, límites de las listas de paredes, tejados y fachadas
  private GameObject BuildStairs (bool down, string nam,
                                  FloorControl mwc,
                                  float hgt, float exy, float scl,
                                  float pflr, float ptop, float pwal, float pfnt,
                                  int wl, int tl, int fl)
  {
    // The call passes oy as pflr and yh2 as exy.
    GameObject Inst;
    Transform Tfm;

    int lw, ltl, stc, cnt, lfc;
    float x, h;

    GameObject prfbInst = new GameObject(nam);
    BackgroundPrefab prfb = prfbInst.AddComponent<BackgroundPrefab>();

    Transform prfbTfm = prfbInst.transform;
    // Centres StairBlocks 5-unit blocks on 0. With 3 blocks it starts at -5, giving -5, 0 and 5.
    float ox = -(2.5f * (StairBlocks-1));

    prfbInst.transform.parent = Owner.Pool;

    SpriteRenderer rdr;
    if (down == true)
    {
      // The sign object itself is reparented, not instantiated.
      Inst = pStationSign;
      rdr = Inst.GetComponent<SpriteRenderer>();
      Vector3 tzh = rdr.bounds.extents;

      Tfm = Inst.transform;
      Tfm.parent = prfbTfm;
      Tfm.localPosition = new Vector3(ox+2.5f+tzh.x, pflr+tzh.y, 0f);

      // Makes the stair walls end on the last wall, so the generic blocks resume at 0. For
      // example, wl 3 and StairBlocks 2 give walls 2 and 3. This needs StairBlocks <= wl + 1.
      lw = (wl - StairBlocks) + 1;
      // tl and fl are divisors here, so a single-entry top or front list throws
      // DivideByZeroException.
      ltl = tl - ((StairBlocks + 1) % tl);
      lfc = fl - ((StairBlocks + 1) % fl);

      // Steps start here and move 0.3 right each time. The Dn trigger sits 0.1 left of the first
      // step.
      x = -2.5f * StairBlocks + 0.18f;
      h = 0.3f;

      // El disparador de la entrada lleva asignado
      // los elementos de sonido que avisan del descenso.
      Inst = Instantiate(pStairTriggerDn);
      Tfm = Inst.transform;
      Tfm.parent = prfbTfm;
      Tfm.localPosition = new Vector3(x-0.1f, pflr, 0f);
      Inst.name = "Dn";
      Down = Inst.GetComponent<StairTrigger>();
      Down.Set(new Trigger(Descend));

      prfb.Width = TotalWidth;
      
      stc = StairBlocks;
      cnt = 0;

      // El suelo de la salida
      int ltj = ltl == 0 ? tl : ltl - 1;
      BuildChild(pTop[ltj], ox-5f, ptop, 1f, prfbTfm);

      // These two floors are placed past the stair blocks at the starting ox. They continue the
      // pFloor1/pFloor2 alternation, which depends on StairBlocks parity.
      if ((StairBlocks%2) == 1)
      {
        BuildChild(pFloor1, ox+(stc*5), 0f, 1f, prfbTfm);
        BuildChild(pFloor2, ox+(stc*5+5), 0f, 1f, prfbTfm);
      }
      else
      {
        BuildChild(pFloor2, ox+(stc*5), 0f, 1f, prfbTfm);
        BuildChild(pFloor1, ox+(stc*5+5), 0f, 1f, prfbTfm);
      }

      Entrance = prfbInst;
    }
    else
    {
      lw = 0;
      ltl = 0;
      // The front list starts at index 4, so pFront needs at least five entries.
      lfc = 4;

      // Exit steps run leftward. The Up trigger sits just beyond the last step, StairLength left
      // of x.
      x = 2.5f*(StairBlocks-2) - 0.18f;
      h = -0.3f;
      Inst = Instantiate(pStairTriggerUp);
      Tfm = Inst.transform;
      Tfm.parent = prfbTfm;
      Tfm.localPosition = new Vector3(x-StairLength+0.03f, pwal-exy, 0f);
      Inst.name = "Up";
      Up = Inst.GetComponent<StairTrigger>();
      Up.Set(new Trigger(Ascend));

      // The exit has two more 5-unit blocks than the entrance and starts one block further left.
      prfb.Width = TotalWidth+10;

      ox -=5;
      stc = StairBlocks + 2;
      // The landing is the third block from the right, and the sign is placed on it.
      cnt = stc-3;

      Inst = pStationSign2;
      rdr = Inst.GetComponent<SpriteRenderer>();
      Vector3 tzh = rdr.bounds.extents;

      Tfm = Inst.transform;
      Tfm.parent = prfbTfm;
      Tfm.localPosition = new Vector3(ox+2.5f+(5f*cnt)+tzh.x, pflr+tzh.y, 0f);

      Exit = prfbInst;
    }

    //--- En las escaleras cada prefab de ground y roof es diferente

    int pfui = 1; // identifica el suelo a generar
    for (int i=0; i<stc; i++)
    {
      // The landing gets transition pieces and leaves pfui unchanged, so the floors keep
      // alternating around it.
      if (i == cnt)
      { // construye el rellano de la escalera
        BuildChild(pFloorTransition, ox, 0f, 1f, prfbTfm);
        BuildChild(pTopTransition, ox, ptop, 1f, prfbTfm);
      }
      else
      {
        if (pfui == 1)
        {
          BuildChild(pFloor1, ox, 0f, 1f, prfbTfm);
          pfui = 2;
        }
        else
        {
          BuildChild(pFloor2, ox, 0f, 1f, prfbTfm);
          pfui = 1;
        }
        BuildChild(pTop[ltl], ox, ptop, 1f, prfbTfm);
      }

      BuildChild(pWall[lw], ox, pwal, scl, prfbTfm);
      Inst = BuildChild(pFront[lfc], ox, pfnt, 1f, prfbTfm);
      Renderer rndr = Inst.GetComponent<Renderer>();
      rndr.sortingOrder = 1;

      // Counters wrap after the last index and advance on the landing too.
      if (lw == wl)
        lw = 0;
      else
        lw++;

      if (ltl == tl)
        ltl = 0;
      else
        ltl++;

      if (lfc == fl)
        lfc = 0;
      else
        lfc++;

      ox += 5;
    }

    //--- Generación de los escalones
    float sfx = pflr-StepHeight;
    for (int j=0; j<StepCount; j++)
    {
      Inst = Instantiate(pStepMetro);
      Tfm = Inst.transform;
      Tfm.parent = prfbTfm;
      Tfm.localPosition = new Vector3(x, sfx, 0f);

      Renderer rndr = Inst.GetComponent<Renderer>();
      rndr.sortingOrder = 2;

      x += h;
      sfx -= StepHeight;
    }

    // Devuelve la instancia
    return prfbInst;
  }

  private IEnumerator Ascend()
  {
    Game gme = Game.Instance;
    FloorControl ctl = (FloorControl)Owner;
    Transform tCam = Camera.main.transform;

    // If GameId changes, the loop ends and the closing block is skipped.
    int id = gme.GameId;
    Transform tra = Exit.transform;
    // The sequence starts once the exit block has moved 0.27 left of where it was when triggered.
    float px = tra.position.x - 0.34f + 0.07f;    // El disparador desde la posicion del bloque de salida -0.4 (ancho del trigger)

    // La cámara empieza en 0 y dn la mitad del trigger sale a:
    float top = gme.yBorder;
    float hgt = top * 2f;
    float ly = -top + Runner.PlayerY;
    float py = ly - (ctl.PositionY * 2f) - hgt + 0.1f;      // Se ajusta la posición al final de la escalera,
    // sc is a negative tread count. dx -0.6 gives sc -2 and ry = py + 2*StepHeight, and the camera
    // rises from -hgt by hgt/StepCount per tread.
    float cy = -hgt / StepCount;
    float ry = py;
    float sc;

    // La altura de la planta es 2.65 o 2.85m. La anchura de la escalera
    // de acceso es 1 m (pasillo) La huella del escalon 0,3. Sumando las 11 diferencias
    // de nivel nos desplazamos 3.3 metros en horizontal para alcanzar el objetivo
    // dividimos desde el fin del tiempo de activación (en x)del siguiente numero de bloques completo
    // a partir de esta posición en positivo, en el bloque sonara la granada.
    //    1.9 = 2.65 ó 2.85 - desplazamiento vertical de la cabina

    // Desactivar el script de movimiento y mostrar la secuencia de salida.
    Runner Player = gme.GetPlayer();
    Player.EnablePhysics(false);
    Player.AscendSound();

    // Runs once per frame until the player reaches ly or the game changes.
    while (id == gme.GameId && ry < ly)
    {
      float dx = tra.position.x - px;

      if (dx < 0f) // Se disparó la secuencia
      {
        sc = dx / 0.3f;
        ry = py - sc * StepHeight;
        tCam.position = new Vector3(0f, -hgt + (sc * cy), -10f);
        Player.PlaceAt(ry);
      }

      yield return null;
    }

    if (id == gme.GameId)
    {
      tCam.position = new Vector3(0f, 0f, -10f);
      Player.Enable();
      Player.EnablePhysics(true);

      // Empezar el mundo 3
      gme.SyncScene(GameSignal.BeginWorld03);
    }
  }

  // Reverse
  private IEnumerator Descend()
  {
    Game gme = Game.Instance;
    FloorControl ctl = (FloorControl)Owner;
    Transform tCam = Camera.main.transform;

    int id = gme.GameId;
    Transform tra = Entrance.transform;
    // Starts once the entrance block has moved 0.385 left of where it was when triggered.
    float px = tra.position.x - 0.385f;           // El limite de la escalera del lado izquierdo 0.385

    // La cámara empieza en 0 y dn la mitad del trigger
    float top = gme.yBorder;
    float hgt = top * 2f;
    float py = -top + Runner.PlayerY;
    float ly = py-(ctl.PositionY*2f) - hgt + 0.4f;
    // Mirrors Ascend: ry falls one StepHeight per 0.3 moved, and the camera drops from 0 to -hgt.
    float cy = hgt / StepCount;
    float ry = py;
    float sc;

    Runner Player = gme.GetPlayer();
    Player.EnablePhysics(false);
    Player.DescendSound();

    while(id == gme.GameId && ry > ly)
    {
      float dx = tra.position.x - px;

      if (dx < 0f) // Se disparó la secuencia
      {
        sc = dx / 0.3f;
        ry = py + sc * StepHeight;
        tCam.position = new Vector3 (0f, sc * cy, -10f);
        Player.PlaceAt(ry);
      }

      yield return null;
    }

    if (id == gme.GameId)
    {
      tCam.position = new Vector3 (0f, -hgt, -10f);
      Player.Enable();
      Player.EnablePhysics(true);

      // Empezar el mundo 2
      gme.SyncScene (GameSignal.BeginWorld02);
    }
  }

}
