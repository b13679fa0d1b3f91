/*
 * Indexes the three AI racers; NOT_SET is -1 and COUNT is 3.
 */
namespace Enums
{
    public enum eAIPlayers
    {
        NOT_SET = -1,
        AI_1,
        AI_2,
        AI_3,

        COUNT
    };
}
