/// <summary>
/// Basic event handler function definition
/// </summary>
public delegate void EventHandlerFunction();
