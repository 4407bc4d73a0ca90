/*
 * Declares five void hooks with no parameters that an implementing platform must provide.
 */
namespace LorvoTix.Shadow
{
	public interface IPlatform
	{
		void OnInst();

		void OnBind();

		void OnPrep();

		void OnInit();

		void OnFree();
	}
}
