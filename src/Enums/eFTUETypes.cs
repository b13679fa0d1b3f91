namespace Enums
{
    /// <summary>
    /// Values are positional; inserting a step shifts every later value, including COUNT.
    /// </summary>
    public enum eFTUETypes
    {
        //--- race prep/in-game ---

        AGEGATE = 0,                //age gate screen
        RACING_INTRODUCTION,        //racing introduction prompt then Tom says "Who's coming with me"
        BUILD,                      //extra speed
        COMPETITIVE_RACING_01,      //tackling AI
        CHEST,                      //chest icon
        CHEST_PROMPT,               //chest lock-in prompt
        UPGRADE_JETSKI,             //upgrade card and dialog prompt
        COMPETITIVE_RACING_02,      //tackling AI - medium/hard

        //--- post race ---

        WIN_NEW_JETSKI,             //win new jetski. play jetski card animation and dialog prompt if this particular race is not yet finished
        SELECT_NEW_JETSKI,          //select new jetski prompt. highlight choosing a jetski icon
        NAME_ENTRY,                 //name entry on a failed race

        //---

        SPEED_START,                //tap to increase boost before start line
        CHARACTER_CTA,              //Tom says "Master all 4 characters to really dominate the race"

        COUNT
    };
}
