/// <summary>
/// Names four swipe directions, plus None for no swipe.
/// </summary>
enum SwipeDirection
{
    None,
    Up,
    Down,
    Left,
    Right
}
