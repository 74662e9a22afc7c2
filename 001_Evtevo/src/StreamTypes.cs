// The game's own bubble stream kinds (missing from the first commit), written from BubbleSource and DirectedBubble.

/// <summary>
/// Normal streams carry bubbles to a gate; Wall streams stand as a barrier that can be jumped
/// through just after each note.
/// </summary>
public enum StreamTypes
{
    Normal,
    Wall
}
