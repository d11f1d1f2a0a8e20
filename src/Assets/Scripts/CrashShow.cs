/*
 * Shows this object at a given position, with y raised to a floor set by Prepare; it starts hidden
 * and End hides it again.
 */
using UnityEngine;

public class CrashShow : MonoBehaviour
{
  GameObject Obj;
  Transform Trans;

  static float MinY;

  public static void Prepare (float y)
  {
    // Until Prepare runs, MinY stays 0. For example, y = 1 gives MinY = -2.5.
    MinY = (-3f * y) + 0.5f;
  }

  public void Show (Vector3 pos)
  {
    if (pos.x == 0f)
      return;

    if (pos.y < MinY)
      pos = new Vector3 (pos.x, MinY, 0f);

    Obj.SetActive(true);
    Trans.position = pos;
  }

  public void End()
  {
    Obj.SetActive(false);
  }

  void Awake ()
  {
    Obj = gameObject;
    Trans = transform;
    Obj.SetActive (false);
  }
}
