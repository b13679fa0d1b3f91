namespace Enums
{
    public enum eCustomisationType
    {
        MAIN_COLOR = 0,
        SADDLE_COLOR,
        WAKE_TRAIL,

        COUNT,

        /// <summary>
        /// Same value as COUNT, 3; adding a type would exceed the saved indexes.
        /// </summary>
        SAVE_DATA_COUNT = 3 //number of indexes to use when saving to player prefs
    };
}
