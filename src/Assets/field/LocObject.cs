/*
 * Replaces the Text on its GameObject with the localized string for its id. It also holds the
 * serializable types that JsonUtility fills from the localization file.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(Text))]
public class LocObject : MonoBehaviour {

    public int id;
    private Text _text;

    [System.Serializable]
    public class Localization {
        [SerializeField]
        public List<Loc> objects = new List<Loc>();
    }
    [System.Serializable]
    public class Loc{
        public int id;
        public string ru;
        public string en;

    }

    /// <summary>
    /// Reads LocManager.localization, so LocManager.Init must run before this component awakes. An
    /// unknown id leaves the text as it was.
    /// </summary>
    private void Awake() {
        if(_text == null) {
            _text = GetComponent<Text>();
        }
        var loc = LocManager.localization.objects.Find(o => o.id == id);
        if (loc != null) {
            _text.text = GetLoc(LocManager.lang, loc);
        }
    }

    public void ReInitLoc(int id)
    {
        // Looks up the id passed in; the component's id field is left unchanged.
        _text.text = GetLoc(Application.systemLanguage,LocManager.localization.objects.Find(o => o.id == id));
    }

    public string GetLoc(SystemLanguage lang, Loc loc) {
        return lang == SystemLanguage.Russian ? loc.ru : loc.en;
    }
}
