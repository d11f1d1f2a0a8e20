// Stand-in for the Facebook SDK for Unity, as FBLoaders.cs calls it: the compiled loader hands
// the SDK its platform's IFacebook when it starts, where a caller can see it (FB.facebook).
// Sign-in is not rebuilt: nothing here talks to Facebook. Not the SDK's code.
using UnityEngine;

namespace Facebook {
	public interface IFacebook {
	}

	public sealed class FB {
		public static IFacebook facebook { get; private set; }

		public abstract class CompiledFacebookLoader : MonoBehaviour {
			protected abstract IFacebook fb { get; }
			void Start () {
				facebook = fb;
			}
		}
	}

	// the SDK's components live on one object of their own
	public static class FBComponentFactory {
		static GameObject plugin;
		public static T GetComponent<T> () where T : MonoBehaviour, new() {
			if (plugin == null)
				plugin = new GameObject ("UnityFacebookSDKPlugin");
			return plugin.GetComponent<T> () ?? plugin.AddComponent<T> ();
		}
	}

	public class IOSFacebook : MonoBehaviour, IFacebook {
	}
}
