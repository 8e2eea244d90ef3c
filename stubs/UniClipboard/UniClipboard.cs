// Stand-in for UniClipboard (the system clipboard plugin): the text is kept in memory.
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
