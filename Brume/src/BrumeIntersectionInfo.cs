using System;

using Microsoft.DirectX;

namespace Brume
{
    /// <summary>
    /// Structure to store result data for collision test between a ray and a mesh
    /// </summary>
    public struct BrumeIntersectionInfo
    {
        // Distance over the ray at which the impact occurred
        public float Dist;

        // Index of the face which the ray intersected
        public int FaceIndex;

        // U value of the intersection with the triangle
        public float U;

        // V value of the intersection with the triangle
        public float V;

    }
}
