/*
 * Gives the compiled Facebook loader its iOS implementation through a factory lookup.
 */
namespace Facebook
{
	public class IOSFacebookLoader : FB.CompiledFacebookLoader
	{

        public IOSFacebookLoader()
        {
        }

        override protected IFacebook fb { get { return FBComponentFactory.GetComponent<IOSFacebook>(); } }

	}
}
