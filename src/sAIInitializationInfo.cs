using System.Collections.Generic;

/// <summary>
/// Copies of this struct share both lists, as List is a reference type.
/// </summary>
public struct sAIInitializationInfo
{
    public bool noMiss;

    public float trackLength;
    public float trackWidth;
    public float horizontalSpeed;
    public float smoothingSpeed;

    //all onscreen hazards
    public List<sFastBounds> onscreenHazards;

    //all onscreen reward boundaries
    public List<sFastBounds> onscreenRewards;
}
