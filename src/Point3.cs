/// <summary>
/// An integer triple. A struct, so a value added to a collection is a copy.
/// </summary>
public struct Point3
{
	public int x;
	public int y;
	public int z;
}
