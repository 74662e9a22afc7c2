/// <summary>
/// General event delegate
/// </summary>
/// <param name="sender"></param>
/// <param name="data"></param>
/// <param name="callback"></param>
public delegate void EventHandler(EventTrigger sender, EventData data, ResponseHandler callback);
