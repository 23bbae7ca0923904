// Stand-in for Unity's UnityEngine.VR namespace: no headset is tracked here, so recentring does
// nothing.
namespace UnityEngine.VR
{
	public static class InputTracking
	{
		public static void Recenter() { }
	}
}
