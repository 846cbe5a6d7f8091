/// <summary>
/// 12 Cards' win box: the same as Triple Chance's (the amount won and, on a power spin, its
/// multiplier).
/// </summary>
public class WinDialogJJ : WinDialogTC
{
}
