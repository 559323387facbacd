// The project's own class: the clipboard the invite code is copied to. There is no
// system clipboard here, so it only holds the last text set.
public static class Clipboard
{
    /// <summary>
    /// Starts empty; Set stores whatever it gets, null included.
    /// </summary>
    public static string text = string.Empty;

    public static void Set(string value)
    {
        text = value;
    }
}
