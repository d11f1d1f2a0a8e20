/*
 * Runs the stored coroutine on a 2D trigger contact, then disables its collider until Reset
 * re-enables it.
 */
using UnityEngine;

public class StairTrigger : MonoBehaviour
{
  public Trigger Notify;
  public Collider2D Co;

  public void Set (Trigger t)
  {
    Notify = t;
    // Co is only fetched here, so Set must run before Reset or any contact.
    Co = GetComponent<Collider2D>();
  }

  public void Reset()
  {
    Co.enabled = true;
  }

  void OnTriggerEnter2D(Collider2D co)
  {
    Co.enabled = false;
    StartCoroutine(Notify());
  }
}
