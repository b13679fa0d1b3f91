using UnityEngine;
using UnityEngine.UI; 


namespace TMPro
{
    /// <summary>
    /// GetInstanceID has the same signature as UnityEngine.Object's, so components deriving from it
    /// satisfy that member with no extra code.
    /// </summary>
    public interface ITextElement
    {
        /// <summary>
        /// Reference to the current ITextelement material.
        /// </summary>
        Material sharedMaterial { get; }

        /// <summary>
        ///  Function used by the clipping code to force the Mesh / Renderer to update;
        /// </summary>
        /// <param name="update"></param>
        void Rebuild(CanvasUpdate update);


        /// <summary>
        /// Function to get the instance ID of the current object.
        /// </summary>
        int GetInstanceID();
    }
}
