/*
 * Lets a capture tool step through the DummyLocalization languages by index. Backup saves the
 * active language, SetLanguage switches by position, and Restore goes back to the saved language.
 */
using UnityEngine;
using System.Collections.Generic;
namespace QuadaVel
{
    public class DummyLanguageAdapter : LanguageAdapter
    {
        private List<string> supportedLanguages;
        private string resetLanguage;
        private int currentLanguageIndex;
        private DummyLocalization loc;

        private void Start()
        {
            loc = GameObject.FindObjectOfType<DummyLocalization>();
            // Read once here, so Count and SetLanguage fail if they are called before Start.
            supportedLanguages = loc.GetSupportedLanguages();
        }


        public override void Backup()
        {
            resetLanguage = loc.CurrentLanguage;
        }

        public override int Count { get { return supportedLanguages.Count; } }

        public override void SetLanguage(int index)
        {
            currentLanguageIndex = index;
            loc.CurrentLanguage = supportedLanguages[currentLanguageIndex];
        }

        public override string Current()
        {
            // Returns the language at index 0 until SetLanguage is called.
            return supportedLanguages[currentLanguageIndex];
        }

        public override void Restore()
        {
            loc.CurrentLanguage = resetLanguage;
        }
    }

}
