/*
 * Holds a hard-coded table of UI strings for each language and pushes the chosen language's
 * strings into the LocalizedText objects in the scene whenever CurrentLanguage is set. Awake
 * builds the table, Start selects "english", and other components read the language names through
 * GetSupportedLanguages.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyLocalization : MonoBehaviour
{
    /// <summary>
    /// Maps a language name to a table from text key to displayed string; filled once in Awake.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> loc;
    private string currentLanguage;

    public string CurrentLanguage
    {
        get
        {
            return currentLanguage;
        }
        set
        {
            currentLanguage = value;

            // Only active LocalizedText objects are found, and the search is repeated on every
            // assignment.
            LocalizedText[] textContainers = FindObjectsOfType<LocalizedText>();
            // Throws KeyNotFoundException if the language is not a table key; the loop below
            // throws the same way for any text key missing from that language.
            Dictionary<string, string> dic = loc[currentLanguage];
            foreach (LocalizedText textContainer in textContainers)
            {
                textContainer.SetText(dic[textContainer.key]);
            }

        }
    }

    void Awake()
    {
        Dictionary<string, string> english = new Dictionary<string, string>();
        english.Add("TitleKey", "Ejemplo de localización");
        english.Add("DescriptionKey", "En este ejemplo se genera una captura para cada cada resolución y para cada lenguage soportado.\nCon los botones de abajo se puede cambiar el idioma como se haría normalmente en un juego.\nAl terminar de sacar las capturas, el lenguage del juego vuelve al seleccionado.\nPresionar Barra Espaceadore para capturar una imagen en resolucion HD y FullHD.");
        english.Add("EnglishKey", "Inglés");
        english.Add("SpanishKey", "Español");

        Dictionary<string, string> spanish = new Dictionary<string, string>();
        spanish.Add("TitleKey", "Example with localization");
        spanish.Add("DescriptionKey", "In this example a screenshot for each resolution and each supported language will be generated.\nThe buttons at the bottom change the language like in any video game.\nAfter the capture finishes, the language returns to the one being used.\nPress Space to capture an image in HD and FullHD.");
        spanish.Add("EnglishKey", "English");
        spanish.Add("SpanishKey", "Spanish");

        loc = new Dictionary<string, Dictionary<string, string>>();
        loc.Add("spanish", english);
        loc.Add("english", spanish);
    }

    void Start()
    {
        // Unity runs every Awake before Start, so the table already exists here.
        CurrentLanguage = "english";
    }

    public List<string> GetSupportedLanguages()
    {
        // Returns a new list on each call, so callers cannot change the table's keys.
        return new List<string>(loc.Keys);
    }
}
