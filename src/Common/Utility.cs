using UnityEngine;

namespace Common
{
	public static class Utility
	{
		/// <summary>
		/// The camera tagged MainCamera in the loaded scene.
		/// </summary>
		public static Camera Get_CameraMain()
		{
			return Camera.main;
		}
	}
}
