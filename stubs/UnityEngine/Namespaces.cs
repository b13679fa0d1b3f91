// Stand-in for the Unity engine: a namespace src imports (cIsland.cs) that holds nothing it uses.
namespace UnityEngine.Animations { }
