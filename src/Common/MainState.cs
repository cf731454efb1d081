namespace Common
{
	/// <summary>
	/// The top-level screens MainController switches between.
	/// </summary>
	public enum MainState
	{
		WorldPicker
	}
}
