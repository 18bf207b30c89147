using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public abstract class PivotBasedCameraRig : AbstractTargetFollower
    {
        // This script is designed to be placed on the root object of a camera rig,
        // comprising 3 gameobjects, each parented to the next:
        // 	Camera Rig
        // 		Pivot
        // 			Camera

        protected Transform m_Cam;                  //The transform of the camera
        protected Transform m_Pivot;                //The point at which the camera pivots around

        /// <summary>
        /// Uses the first Camera found among the children.
        /// </summary>
        protected virtual void Awake()
        {
            // find the camera in the object hierarchy
            m_Cam = GetComponentInChildren<Camera>().transform;
            // Pivot is the camera's direct parent, so the camera must stay directly under Pivot.
            m_Pivot = m_Cam.parent;
        }
    }
}
