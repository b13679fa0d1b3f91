// Stand-in for the Unity engine: namespace placeholder until the engine's types land.
namespace UnityEngine { }
public class Placeholder { }
