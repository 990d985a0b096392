namespace App.AccessControl
{
	public static class ServerCache
	{
		/// <summary>Fills the cache of static files from the HTML folder.</summary>
		public static void Initialise()
		{
			FileCache.GetInstance().Load();
		}
	}
}
