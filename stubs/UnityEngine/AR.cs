// Stand-in for Unity's AR package (not the package, and no device): raycasts onto the planes that
// the host says the device has detected.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR.ARSubsystems
{
    public enum TrackableType { Planes }
}

namespace UnityEngine.XR.ARFoundation
{
    using UnityEngine.XR.ARSubsystems;

    public struct ARRaycastHit
    {
        public Pose pose;
        public float distance;
    }

    public class ARRaycastManager : Behaviour
    {
        /// <summary>The detected planes: flat rectangles, each its centre and its size in x and z.</summary>
        public List<(Vector3 center, Vector2 size)> planes = new List<(Vector3, Vector2)>();

        /// <summary>Casts the camera's ray through the screen point onto the planes; hits nearest first.</summary>
        public bool Raycast(Vector3 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes)
        {
            hitResults.Clear();
            Ray ray = Camera.main.ScreenPointToRay(screenPoint);
            foreach ((Vector3 center, Vector2 size) in planes)
            {
                float distance = (center.y - ray.origin.y) / ray.direction.y;
                Vector3 point = ray.origin + ray.direction * distance;
                if (distance >= 0 && Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.z - center.z) <= size.y / 2)
                    hitResults.Add(new ARRaycastHit { pose = new Pose { position = point }, distance = distance });
            }
            hitResults.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hitResults.Count > 0;
        }
    }
}
