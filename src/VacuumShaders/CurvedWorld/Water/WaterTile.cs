using UnityEngine;

namespace VacuumShaders.CurvedWorld.Water
{
	[AddComponentMenu ("VacuumShaders/Curved World/Water/WaterTile")]
	[ExecuteInEditMode]
	public class WaterTile : MonoBehaviour
    {
        public WaterBase waterBase;


        //---------------------------------------------


        public void Start()
		{
			AcquireComponents ();
		}


		//On Demand Rendering - Initializer
		//if water is added by script
		void AcquireComponents()
        {
            // if we dont have a WaterBase then try to find one
            if (!waterBase)
            {
                // A tile under a parent takes the parent's WaterBase, and a root tile looks on
                // itself. A base assigned in the inspector is kept.
                if (transform.parent)
                {
                    waterBase = transform.parent.GetComponent<WaterBase>();
                }
                else
                {
                    waterBase = transform.GetComponent<WaterBase>();
                }
            }
		}


        // called when object goes into camera view
        public void OnWillRenderObject()
        {
            // Runs for each camera that renders this tile; with no base found, nothing is
            // reported.
            if (waterBase)
            {
                waterBase.WaterTileBeingRendered(transform, Camera.current);
            }
        }
    }
}
