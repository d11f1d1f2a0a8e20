using UnityEngine;

public class UniversalPackAdditional : BackgroundPack
{
  public override void Activate()
  {
    Owner.SetLimits(First, Last);
  }
}

//------------------------------------------------------------
// Inyecta secciones del template entre los bloques de fondo
// Si en el pack se han reservado los últimos bloques de la lista
// para este uso, se cargan cada cierto número de bloques normales.
//------------------------------------------------------------
public abstract class UniversalPackInject : BackgroundPack
{
  public int Reserved;    // Número de elelemtos reservados para la inyección
  protected int Steps;    // Número de inyecciones a realizar
  protected int Interval; // Intervalo resultante 
  protected int FirstReserved;  // Primer elemento de la zona reservada

  /// <summary>
  /// Example: First 0, Last 11 and Reserved 3 give l 9, FirstReserved 9, Interval 3 and Steps 3.
  /// Reserved 0, or l below Reserved, causes a division by zero.
  /// </summary>
  protected void Initialize()
  {
    // La lista son los elementos que aparecen. Se resta el numero de
    // elementos inyectados.
    int l = (Last - First) - Reserved + 1;

    // Se fija la posición del primer elemento inyectado
    FirstReserved = First + l;

    // Se dividen los elementos restantes en partes iguales
    Interval = l / Reserved;

    // El número de inyecciones sera
    Steps = l / Interval;
  }

  // Al sumar intervalos al primer elemento o al siguiente en el fichero
  // se rearma el mapa de la inyección hacia la derecha

  public int Next()
  {
    // Injects at offsets Interval, 2*Interval and so on from First, never at offset 0. In the
    // example, offsets 3, 6 and 9 return slots 9, 10 and 11.
    int injectPos = Interval;
    int r = Owner.Index - First;

    for (int i=0; i < Steps; i++)
    {
      if (r == injectPos)
        return FirstReserved+i;

      injectPos += Interval;
    }

    // Every other position falls back to a random pick.
    return Owner.NextRandom();
  }
}
public class UniversalPackInjectAdditional : UniversalPackInject
{
  // En la lista no entran los bloques reservados para la inyección
  public override void Activate()
  {
    Initialize();
    // The limits run to Last, with the reserved slots included.
    Owner.SetLimits(First, Last);
    // Se reestablecen los parámetros de la función Next
    // indicando la función que sirve de comodin para los lugares de inyección.
    Owner.GetNext = new BackgroundNext(Next);
  }
}

//------------------------------------------------------------
// Inyecta secciones del template entre los bloques de fondo
// Si en el pack se han reservado los últimos bloques de la lista
// para este uso, se cargan cada cierto número de bloques normales.
//------------------------------------------------------------
public class UniversalPackInjectFirst : UniversalPackInject
{
  // En la lista si entran los bloques reservados para la inyección
  public override void Activate()
  {
    Initialize();
    // The limits end at Last - Reserved, which leaves the reserved slots out of the range.
    Owner.SetParams(Next, First, Last - Reserved);
  }
}

//------------------------------------------------------------
// Selecciona la imagetería de forma aleatoria
//------------------------------------------------------------
public class UniversalPackRandom : BackgroundPack // Random
{
  // En la lista de secciones se incluyen los bloques iniciales
  // y los finales - para que el mapa recoga todos o algunos
  // del principio y del final de la lista.
  public override void Activate()
  {
    Owner.SetParams(Owner.NextRandom, First, Last);
  }
}

//------------------------------------------------------------
// Selecciona la imagetería de forma secuencial
//------------------------------------------------------------
public class UniversalPackSecuential : BackgroundPack // Secuential
{
  public override void Activate()
  {
    Owner.SetParams(Owner.NextSequential, First, Last);
  }
}
