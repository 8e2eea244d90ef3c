// Stand-in for KeyChainBinding (the iOS keychain plugin): the app key and its data are kept in memory for the
// life of the process, as the keychain keeps them across sessions; before any Set, Get gives nulls.
using System.Collections.Generic;

public static class KeyChainBinding
{
    private static readonly Dictionary<string, string> Entries = new Dictionary<string, string>();
    private static string _appKey;

    public static void GetKeyChainData(out string appKey, out string data)
    {
        appKey = _appKey;
        data = null;
        if (_appKey != null)
            Entries.TryGetValue(_appKey, out data);
    }

    public static void SetKeyChainData(string appKey, string data)
    {
        if (appKey == null)
            return;
        _appKey = appKey;
        Entries[appKey] = data;
    }

    public static void DeleteKeyChainData()
    {
        _appKey = null;
        Entries.Clear();
    }
}
