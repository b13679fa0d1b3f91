namespace Enums
{
    /// <summary>
    /// Death blend indices that need their own camera handling. The values are positions in
    /// cAnimationManager.m_DeathAnimations, which GetDeathAnimation hands out as the blend; index 0
    /// is its default (external) death, so these entries follow it.
    /// </summary>
    public enum eDeathAnimations
    {
        STUCK = 1,
        SUDDEN_STOP = 2
    };
}
