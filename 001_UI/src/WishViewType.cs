/// <summary>
/// How the fortune herald's wish window opens: Preview shows the pool only, Wish also the draw buttons.
/// </summary>
public enum WishViewType
{
    Preview,
    Wish,
}
