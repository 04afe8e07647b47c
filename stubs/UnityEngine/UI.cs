// Stand-in for the Unity engine (not Unity itself): the UI components and pointer events that the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Sprite overrideSprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Image image => GetComponent<Image>();
		public readonly ButtonClickedEvent onClick = new();

		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new();
			public void AddListener(Action call) => listeners.Add(call);
			public void Invoke() => listeners.ForEach(Engine.Guard);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public class PointerEventData { }

	/// <summary>The host's side: sends a pointer down or up to the handlers on an object.</summary>
	public static class ExecuteEvents
	{
		public static void PointerDown(GameObject target) =>
			target.components.OfType<IPointerDownHandler>().ToList().ForEach(h => h.OnPointerDown(new PointerEventData()));
		public static void PointerUp(GameObject target) =>
			target.components.OfType<IPointerUpHandler>().ToList().ForEach(h => h.OnPointerUp(new PointerEventData()));
	}
}
