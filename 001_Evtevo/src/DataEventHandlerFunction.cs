/// <summary>
/// Data event handler function definition
/// </summary>
public delegate void DataEventHandlerFunction(CEvent e);
