namespace App.AccessControl
{
	/// <summary>
	/// Whether the gateway refuses requests because its evaluation period has run out.
	/// </summary>
	public sealed class MaintenanceMode
	{
		private static readonly MaintenanceMode s_aInstance = new MaintenanceMode();

		public static MaintenanceMode A()
		{
			return MaintenanceMode.s_aInstance;
		}

		public bool c()
		{
			return EvaluationTimer.GetInstance().IsExpired();
		}
	}
}
