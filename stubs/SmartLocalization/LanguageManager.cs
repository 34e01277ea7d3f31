// Stand-in for Smart Localization's LanguageManager: key=value text files in Resources/Localization/<code>.txt beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class LanguageManager
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguage);
    public event ChangeLanguageEventHandler OnChangeLanguage;

    static LanguageManager instance;
    readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    public static bool HasInstance { get { return instance != null; } }
    public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

    public string defaultLanguage = "en";
    public string language { get; private set; }

    LanguageManager() { Load(defaultLanguage); }

    static string DataFile(string code)
    {
        return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", code + ".txt");
    }

    public string GetSystemLanguage() { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }

    public bool IsLanguageSupported(string code) { return !string.IsNullOrEmpty(code) && File.Exists(DataFile(code)); }

    public void ChangeLanguage(string code)
    {
        if (!IsLanguageSupported(code)) return;
        Load(code);
        if (OnChangeLanguage != null) OnChangeLanguage(this);
    }

    public string GetTextValue(string key)
    {
        string value;
        return key != null && texts.TryGetValue(key, out value) ? value : null;
    }

    void Load(string code)
    {
        language = code;
        texts.Clear();
        if (!File.Exists(DataFile(code))) return;
        foreach (string line in File.ReadAllLines(DataFile(code)))
        {
            int eq = line.IndexOf('=');
            if (eq > 0) texts[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
        }
    }
}
