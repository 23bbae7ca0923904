using System;
using System.Collections.Generic;
using UnityEngine;

namespace Schemas {

	/// <summary>
	/// The size and place of a fire or smoke source at a time of the scenario; between two events
	/// they change evenly. A position given by coordinates is in the source's parent's space.
	/// </summary>
	public abstract class SourceEventType {

		public DateTime TimeStamp { get; set; }

		public SizeType Size { get; set; }

		public PositionType Position { get; set; }

		/// <summary>
		/// Follows a source's events to the time: those due are taken off the queue, the last of
		/// them is the current one, and the source gets its size and place, or with a next event
		/// those of the point between the two that the time has reached. Returns the current event,
		/// null before the first.
		/// </summary>
		public static T Follow<T> (Queue<T> queue, T current, DateTime time, Transform source, ref Vector3 size) where T : SourceEventType {
			while (queue != null && queue.Count > 0 && queue.Peek ().TimeStamp <= time) {
				current = queue.Dequeue ();
			}
			if (current == null) {
				return null;
			}
			T next = queue.Count > 0 ? queue.Peek () : current;
			float t = next == current ? 0f : (float)((time - current.TimeStamp).TotalSeconds / (next.TimeStamp - current.TimeStamp).TotalSeconds);
			size = Vector3.Lerp (Vector (current.Size), Vector (next.Size), t);
			if (current.Position != null) {
				source.position = Vector3.Lerp (Place (current.Position, source), Place (next.Position, source), t);
			}
			return current;
		}

		static Vector3 Vector (SizeType size) {
			return new Vector3 ((float)size.X, (float)size.Y, (float)size.Z);
		}

		static Vector3 Place (PositionType position, Transform source) {
			CoordinatePositionType coordinates = position as CoordinatePositionType;
			if (coordinates == null) {
				return GameObject.Find (((PlaceholderPositionType)position).PlaceholderName).transform.position;
			}
			Vector3 place = new Vector3 ((float)coordinates.X, (float)coordinates.Y, (float)coordinates.Z);
			return source.parent ? source.parent.TransformPoint (place) : place;
		}
	}
}
