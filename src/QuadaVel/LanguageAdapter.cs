/*
 * Abstract component the screenshot tool uses to back up, step through by index, name and restore
 * the game's languages.
 */
using UnityEngine;

namespace QuadaVel
{
    public abstract class LanguageAdapter : MonoBehaviour
    {
        public abstract void Backup();
        public abstract int Count { get; }
        public abstract void SetLanguage(int index);
        public abstract string Current();
        public abstract void Restore();
    }
}
