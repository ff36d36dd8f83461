// Stand-in for UniClipboard: the clipboard is a string held in memory.
public static class UniClipboard
{
    private static string _text = "";

    public static void SetText(string text)
    {
        _text = text ?? "";
    }

    public static string GetText()
    {
        return _text;
    }
}
