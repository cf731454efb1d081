namespace Common
{
	/// <summary>
	/// State shared across the game's controllers.
	/// </summary>
	public static class Global
	{
		/// <summary>
		/// The screen MainController last switched to.
		/// </summary>
		public static MainState Mainstate;
	}
}
