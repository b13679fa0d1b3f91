namespace Enums
{
    public enum eCharacter
    {
        NONE = -1,
        TOM,
        ANGELA,
        HANK,
        GINGER,
        BEN,
        HANK_KUNG_FU,
        ANGELA_PRINCESS,
        BEN_IRON,

        COUNT,

        /// <summary>
        /// Save arrays keep 16 slots while COUNT is 8, so 8 stay spare.
        /// </summary>
        SAVE_DATA_COUNT = 16 //size of array used for save data
    };
}
