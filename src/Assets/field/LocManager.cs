/*
 * Loads a JSON localization table from Resources through Init and looks up strings by id. It
 * returns the Russian text when the system language is Russian and the English text otherwise.
 */
using UnityEngine;

public static class LocManager {

    private static readonly string _locPath = "Localization/localization";
    public static LocObject.Localization localization;
    public static bool isLocParced;
    public static bool isErrorParce;
    public static SystemLanguage lang { get { return Application.systemLanguage; } }

    public static void Init() {
        TextAsset _textAst = Resources.Load<TextAsset>(_locPath);
        // A missing or empty asset sets isErrorParce and leaves localization unset, so GetLoc must
        // not be called in that case.
        if(_textAst == null || string.IsNullOrEmpty(_textAst.text)) {
            isErrorParce = true;
            return;
        }
        localization = Parce(_textAst.text);
        Debug.Log(localization.objects[0].ru);
        isLocParced = true;
    }

    private static LocObject.Localization Parce(string file)
    {
        return JsonUtility.FromJson<LocObject.Localization>(file);
    }

    public static string GetLoc(int id)
    {
        LocObject.Loc loc = localization.objects.Find(o => (o.id == id));
        return lang == SystemLanguage.Russian ? loc.ru : loc.en;
    }

    /// <summary>
    /// Reads a public field by name through reflection.
    /// </summary>
    private static T GetField<T,W>(string name, W obj) {
        var t = obj.GetType();
        var fieldInfo = t.GetField(name);
        return (T)fieldInfo.GetValue(obj);
    }
}
