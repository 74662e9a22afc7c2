/// <summary>
/// Dispatcher interface
/// </summary>
public interface IDispatcher
{
	/// <summary>
	/// Add event listener to this dispatcher
	/// </summary>
	/// <param name="eventName"></param>
	/// <param name="handler"></param>
	void addEventListener (string eventName, EventHandlerFunction handler);

	/// <summary>
	/// Add event listener to this dispatcher
	/// </summary>
	/// <param name="eventID"></param>
	/// <param name="handler"></param>
	void addEventListener (int eventID, EventHandlerFunction handler);

	/// <summary>
	/// Add event listener to this dispatcher
	/// </summary>
	/// <param name="eventName"></param>
	/// <param name="handler"></param>
	void addEventListener (string eventName, DataEventHandlerFunction handler);

	/// <summary>
	/// Add event listener to this dispatcher
	/// </summary>
	/// <param name="eventID"></param>
	/// <param name="handler"></param>
	void addEventListener (int eventID, DataEventHandlerFunction handler);

	/// <summary>
	/// Remove an event receiver
	/// </summary>
	/// <param name="eventName"></param>
	/// <param name="handler"></param>
	void removeEventListener (string eventName, EventHandlerFunction handler);

	/// <summary>
	/// Remove an event receiver
	/// </summary>
	/// <param name="eventID"></param>
	/// <param name="handler"></param>
	void removeEventListener (int eventID, EventHandlerFunction handler);

	/// <summary>
	/// Remove an event receiver
	/// </summary>
	/// <param name="eventName"></param>
	/// <param name="handler"></param>
	void removeEventListener (string eventName, DataEventHandlerFunction handler);

	/// <summary>
	/// Remove an event receiver
	/// </summary>
	/// <param name="eventID"></param>
	/// <param name="handler"></param>
	void removeEventListener (int eventID, DataEventHandlerFunction handler);

	/// <summary>
	/// Dispatch an event with no custom data
	/// </summary>
	/// <param name="eventID"></param>
	void dispatchEvent (int eventID);

	/// <summary>
	/// Dispatch an event with custom data
	/// </summary>
	/// <param name="eventID"></param>
	/// <param name="data"></param>
	void dispatchEvent (int eventID, object data);

	/// <summary>
	/// Dispatch an event with no custom data
	/// </summary>
	/// <param name="eventName"></param>
	void dispatchEvent (string eventName);

	/// <summary>
	/// Dispatch an event with custom data
	/// </summary>
	/// <param name="eventName"></param>
	/// <param name="data"></param>
	void dispatchEvent (string eventName, object data);

	/// <summary>
	/// Dispatch an event with no custom data
	/// </summary>
	/// <param name="eventID"></param>
	void dispatch (int eventID);

	/// <summary>
	/// Dispatch an event with custom data
	/// </summary>
	/// <param name="eventID"></param>
	/// <param name="data"></param>
	void dispatch (int eventID, object data);

	/// <summary>
	/// Dispatch an event with no custom data
	/// </summary>
	/// <param name="eventName"></param>
	void dispatch (string eventName);

	/// <summary>
	/// Dispatch an event with custom data
	/// </summary>
	/// <param name="eventName"></param>
	/// <param name="data"></param>
	void dispatch (string eventName, object data);

	/// <summary>
	/// Clear all event handlers
	/// </summary>
	void clearEvents ();
}
