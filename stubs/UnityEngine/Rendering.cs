// Stand-ins for Unity's rendering: nothing is drawn, so renderers, LOD groups, cameras and the
// render settings only hold the values the scripts set or read.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>The world box of the mesh, which the scene set-up gives.</summary>
		public Bounds bounds;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public void SetBlendShapeWeight(int index, float value) { }
	}

	public class LODGroup : Component
	{
		public bool enabled = true;
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000f;
	}

	public static class RenderSettings
	{
		public static float fogEndDistance = 300f;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	}
}

namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage { Off, BlendProbes }
}
