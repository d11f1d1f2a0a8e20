/// <summary>
/// Maps game signals to background packs: Pack[1] for world 02 and SetWorld03, Pack[0] on reset and
/// restart, and Pack[2] for world 04. The object is hidden from BeginWorld02 until EndExitWorld02.
/// </summary>
public class NearControl : Background
{
  public override void Syncronize(GameSignal s)
  {
    switch (s)
    {
      case GameSignal.BeginWorld02:
        Pack[1].Activate();
        // Block selection also switches to NextRandom at this point.
        GetNext = NextRandom;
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
        Pack[2].Activate();
        break;

      case GameSignal.Restart:
        Pack[0].Activate();
        break;

      default:
        // No handler
        break;
    }
  }
}
