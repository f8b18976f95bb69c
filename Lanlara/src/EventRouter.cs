using UnityEngine;

/// <summary>
/// Game-wide events by type: Publish hands the data to the listeners of that type in an Event.
/// Nothing in the game listens, so a publish reaches no one and is only logged.
/// </summary>
public static class EventRouter {
	public class Event {
		public Event(object data) {
			Data = data;
		}

		public object Data { get; private set; }
	}

	public static void Publish(GAME_STAT_EVENT type, object data) {
		Event evt = new Event(data);
		MonoBehaviour.print("EventRouter.Publish:" + type + " data:" + evt.Data);
	}
}
