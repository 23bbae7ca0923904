// Stand-ins for Unity's UI and event system: texts, images, a slider whose change fires its event,
// and the event system's selected object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent<T0>
	{
		readonly List<Action<T0>> listeners = new List<Action<T0>>();
		public void AddListener(Action<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg) { foreach (Action<T0> call in listeners.ToArray()) call(arg); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = new Color(1, 1, 1, 1);
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Scrollbar : Behaviour { }

	public class Button : Behaviour { }

	/// <summary>Clips its children to its rect: at zero width or height none of them shows.</summary>
	public class RectMask2D : Behaviour { }

	public class Slider : Behaviour
	{
		float current;
		public readonly Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

		/// <summary>A new value fires onValueChanged, as dragging the handle does.</summary>
		public float value
		{
			get { return current; }
			set
			{
				if (current == value)
					return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }
		public GameObject currentSelectedGameObject { get; private set; }

		void Awake() { current = this; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>A load takes place at the end of the frame, through the host's scene set-ups.</summary>
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName, false); }
		/// <summary>An additive load sets up the named scene beside the objects already there.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.RequestScene(sceneName, mode == LoadSceneMode.Additive); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.RequestSceneAsync(sceneName); }
	}
}

namespace UnityEngine
{
	/// <summary>Reaches progress 0.9 after a frame; the scene loads once allowSceneActivation is true.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public bool allowSceneActivation = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}
}
