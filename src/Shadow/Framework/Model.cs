namespace LorvoTix.Shadow
{
	/// <summary>
	/// Base of every model: the singletons kept in prefs and the catalogue items and hosts.
	/// </summary>
	public class Model
	{
		public Model()
		{
		}
	}
}
