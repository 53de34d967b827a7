/*
 * Builds an eight-faced double pyramid around the origin: four triangles meet at an apex on -z and
 * four at an apex on +z, all sharing the square of corners (±initialSize, ±initialSize, 0). Each
 * face has its own three vertices, so every vertex carries its face's flat normal and face-local
 * texture coordinates. The constructor fills the vertex array, the index table fixes the draw
 * order, and Init passes both to the base Init. Both arrays are static, so all instances share
 * them.
 */
using System;

namespace Brume
{


    public class BrumeOctaederMeshTextured : BrumeSimpleMesh
    {

        #region Constructors

        public BrumeOctaederMeshTextured (Brume brume, string name)
            : base (brume, name)
        {
            // Eight faces of three unshared vertices give 24 vertices and 24 indices, i.e. 8
            // triangles.
            NbrVertices = 24;
            NbrIndices = 24;
            VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration ();
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
            VertexDeclaration.AddElement (0, BrumeVertexElementType.TexCoords, 0);
            PrimitiveType = BrumePrimitiveType.TriangleList;
            PrimitiveCount = NbrIndices / 3;
            //
            this.brume.Meshes.Add (name, this);
            //
            BrumeVector v1 = new BrumeVector (0.0f, 0.0f, -initialSize * 1.5f);
            // With the base class default initialSize of 0.5, the apexes v1, v4, v7 and v10 sit at
            // z = -0.75, and v13, v16, v19 and v22 at z = 0.75. The corners sit at (±0.5, ±0.5,
            // 0). Each face lists its apex first, then two neighbouring corners.
            BrumeVector v2 = new BrumeVector (initialSize, initialSize, 0.0f);
            BrumeVector v3 = new BrumeVector (initialSize, -initialSize, 0.0f);
            BrumeVector v4 = new BrumeVector (0.0f, 0.0f, -initialSize * 1.5f);
            BrumeVector v5 = new BrumeVector (-initialSize, initialSize, 0.0f);
            BrumeVector v6 = new BrumeVector (initialSize, initialSize, 0.0f);
            BrumeVector v7 = new BrumeVector (0.0f, 0.0f, -initialSize * 1.5f);
            BrumeVector v8 = new BrumeVector (-initialSize, -initialSize, 0.0f);
            BrumeVector v9 = new BrumeVector (-initialSize, initialSize, 0.0f);
            BrumeVector v10 = new BrumeVector (0.0f, 0.0f, -initialSize * 1.5f);
            BrumeVector v11 = new BrumeVector (initialSize, -initialSize, 0.0f);
            BrumeVector v12 = new BrumeVector (-initialSize, -initialSize, 0.0f);
            // The four upper faces repeat the lower corner pairs, with the apex mirrored to +z.
            BrumeVector v13 = new BrumeVector (0.0f, 0.0f, initialSize * 1.5f);
            BrumeVector v14 = new BrumeVector (initialSize, initialSize, 0.0f);
            BrumeVector v15 = new BrumeVector (initialSize, -initialSize, 0.0f);
            BrumeVector v16 = new BrumeVector (0.0f, 0.0f, initialSize * 1.5f);
            BrumeVector v17 = new BrumeVector (-initialSize, initialSize, 0.0f);
            BrumeVector v18 = new BrumeVector (initialSize, initialSize, 0.0f);
            BrumeVector v19 = new BrumeVector (0.0f, 0.0f, initialSize * 1.5f);
            BrumeVector v20 = new BrumeVector (-initialSize, -initialSize, 0.0f);
            BrumeVector v21 = new BrumeVector (-initialSize, initialSize, 0.0f);
            BrumeVector v22 = new BrumeVector (0.0f, 0.0f, initialSize * 1.5f);
            BrumeVector v23 = new BrumeVector (initialSize, -initialSize, 0.0f);
            BrumeVector v24 = new BrumeVector (-initialSize, -initialSize, 0.0f);
            //
            vertices = new BrumeVertex_PosNormTex1 [NbrVertices];
            // u and v are normalized edge directions from the apex. The edges are not
            // perpendicular, so their cross product is not unit length, and each Normal is
            // normalized again after it is set.
            BrumeVector u = v3 - v1;
            u.Normalize ();
            BrumeVector v = v2 - v1;
            v.Normalize ();
            vertices [0].Position = v1;
            // This face takes its edges in the order (v3, v2), while the other lower faces use
            // (second, third). The cross product is therefore negated to keep the normal outward:
            // with initialSize 1 it points along (3, 0, -2).
            vertices [0].Normal = -BrumeVector.Cross (u, v);
            vertices [0].Normal.Normalize ();
            // The apex maps to the top centre of the texture and the two corners map to its bottom
            // corners.
            vertices [0].Tu = 0.5f;
            vertices [0].Tv = 0.0f;
            vertices [1].Position = v2;
            vertices [1].Normal = -BrumeVector.Cross (u, v);
            vertices [1].Normal.Normalize ();
            vertices [1].Tu = 1.0f;
            vertices [1].Tv = 1.0f;
            vertices [2].Position = v3;
            vertices [2].Normal = -BrumeVector.Cross (u, v);
            vertices [2].Normal.Normalize ();
            vertices [2].Tu = 0.0f;
            vertices [2].Tv = 1.0f;
            u = v5 - v4;
            u.Normalize ();
            v = v6 - v4;
            v.Normalize ();
            vertices [3].Position = v4;
            // Taking the edges as (second - apex, third - apex) gives an outward normal without
            // negation; for initialSize 1 it points along (0, 3, -2).
            vertices [3].Normal = BrumeVector.Cross (u, v);
            vertices [3].Normal.Normalize ();
            vertices [3].Tu = 0.5f;
            vertices [3].Tv = 0.0f;
            vertices [4].Position = v5;
            vertices [4].Normal = BrumeVector.Cross (u, v);
            vertices [4].Normal.Normalize ();
            vertices [4].Tu = 1.0f;
            vertices [4].Tv = 1.0f;
            vertices [5].Position = v6;
            vertices [5].Normal = BrumeVector.Cross (u, v);
            vertices [5].Normal.Normalize ();
            vertices [5].Tu = 0.0f;
            vertices [5].Tv = 1.0f;
            u = v8 - v7;
            u.Normalize ();
            v = v9 - v7;
            v.Normalize ();
            vertices [6].Position = v7;
            vertices [6].Normal = BrumeVector.Cross (u, v);
            vertices [6].Normal.Normalize ();
            vertices [6].Tu = 0.5f;
            vertices [6].Tv = 0.0f;
            vertices [7].Position = v8;
            vertices [7].Normal = BrumeVector.Cross (u, v);
            vertices [7].Normal.Normalize ();
            vertices [7].Tu = 1.0f;
            vertices [7].Tv = 1.0f;
            vertices [8].Position = v9;
            vertices [8].Normal = BrumeVector.Cross (u, v);
            vertices [8].Normal.Normalize ();
            vertices [8].Tu = 0.0f;
            vertices [8].Tv = 1.0f;
            u = v11 - v10;
            u.Normalize ();
            v = v12 - v10;
            v.Normalize ();
            vertices [9].Position = v10;
            vertices [9].Normal = BrumeVector.Cross (u, v);
            vertices [9].Normal.Normalize ();
            vertices [9].Tu = 0.5f;
            vertices [9].Tv = 0.0f;
            vertices [10].Position = v11;
            vertices [10].Normal = BrumeVector.Cross (u, v);
            vertices [10].Normal.Normalize ();
            vertices [10].Tu = 1.0f;
            vertices [10].Tv = 1.0f;
            vertices [11].Position = v12;
            vertices [11].Normal = BrumeVector.Cross (u, v);
            vertices [11].Normal.Normalize ();
            vertices [11].Tu = 0.0f;
            vertices [11].Tv = 1.0f;
            u = v14 - v13;
            u.Normalize ();
            v = v15 - v13;
            v.Normalize ();
            vertices [12].Position = v13;
            // On the upper faces the same edge order points inward, because the apex is mirrored
            // through z = 0, hence the negation; here the normal points along (3, 0, 2).
            vertices [12].Normal = -BrumeVector.Cross (u, v);
            vertices [12].Normal.Normalize ();
            vertices [12].Tu = 0.5f;
            vertices [12].Tv = 0.0f;
            vertices [13].Position = v14;
            vertices [13].Normal = -BrumeVector.Cross (u, v);
            vertices [13].Normal.Normalize ();
            // The corner texture coordinates are swapped relative to the lower faces because the
            // index table draws v15 before v14. In draw order every face therefore gets (0.5, 0),
            // (1, 1), (0, 1).
            vertices [13].Tu = 0.0f;
            vertices [13].Tv = 1.0f;
            vertices [14].Position = v15;
            vertices [14].Normal = -BrumeVector.Cross (u, v);
            vertices [14].Normal.Normalize ();
            vertices [14].Tu = 1.0f;
            vertices [14].Tv = 1.0f;
            u = v17 - v16;
            u.Normalize ();
            v = v18 - v16;
            v.Normalize ();
            vertices [15].Position = v16;
            vertices [15].Normal = -BrumeVector.Cross (u, v);
            vertices [15].Normal.Normalize ();
            vertices [15].Tu = 0.5f;
            vertices [15].Tv = 0.0f;
            vertices [16].Position = v17;
            vertices [16].Normal = -BrumeVector.Cross (u, v);
            vertices [16].Normal.Normalize ();
            vertices [16].Tu = 0.0f;
            vertices [16].Tv = 1.0f;
            vertices [17].Position = v18;
            vertices [17].Normal = -BrumeVector.Cross (u, v);
            vertices [17].Normal.Normalize ();
            vertices [17].Tu = 1.0f;
            vertices [17].Tv = 1.0f;
            u = v20 - v19;
            u.Normalize ();
            v = v21 - v19;
            v.Normalize ();
            vertices [18].Position = v19;
            vertices [18].Normal = -BrumeVector.Cross (u, v);
            vertices [18].Normal.Normalize ();
            vertices [18].Tu = 0.5f;
            vertices [18].Tv = 0.0f;
            vertices [19].Position = v20;
            vertices [19].Normal = -BrumeVector.Cross (u, v);
            vertices [19].Normal.Normalize ();
            vertices [19].Tu = 0.0f;
            vertices [19].Tv = 1.0f;
            vertices [20].Position = v21;
            vertices [20].Normal = -BrumeVector.Cross (u, v);
            vertices [20].Normal.Normalize ();
            vertices [20].Tu = 1.0f;
            vertices [20].Tv = 1.0f;
            u = v11 - v10;
            u.Normalize ();
            v = v12 - v10;
            v.Normalize ();
            vertices [21].Position = v22;
            // The last face builds its normal from the raw edge vectors. Their length does not
            // matter because the next line normalizes the result, which points along (0, -3, 2)
            // for initialSize 1.
            vertices [21].Normal = -BrumeVector.Cross (v23 - v22, v24 - v22);
            vertices [21].Normal.Normalize ();
            vertices [21].Tu = 0.5f;
            vertices [21].Tv = 0.0f;
            vertices [22].Position = v23;
            vertices [22].Normal = -BrumeVector.Cross (v23 - v22, v24 - v22);
            vertices [22].Normal.Normalize ();
            vertices [22].Tu = 0.0f;
            vertices [22].Tv = 1.0f;
            vertices [23].Position = v24;
            vertices [23].Normal = -BrumeVector.Cross (v23 - v22, v24 - v22);
            vertices [23].Normal.Normalize ();
            vertices [23].Tu = 1.0f;
            vertices [23].Tv = 1.0f;
        }

        #endregion

        #region Static methodes

        /// <summary>
        /// Uploads whatever arrays the static fields hold at call time, which may be the ones built
        /// by a later instance.
        /// </summary>
        public override void Init ()
        {
            Init (vertices, indexes);
        }

        #endregion

        #region Static variables

        /// <summary>
        /// Static, so all instances share it: it is null until a constructor assigns it, and each
        /// later constructor replaces it with a freshly built array.
        /// </summary>
        public static BrumeVertex_PosNormTex1 [] vertices = null;

        /// <summary>
        /// Lower faces are drawn in storage order. Each upper face swaps its two corners (e.g. 12,
        /// 14, 13) so that, seen from outside, it winds the same way as the lower face it mirrors
        /// through z = 0.
        /// </summary>
        public static short [] indexes = new short []
        {
            0,	// v1
            1,	// v2
            2,	// v3
            3,	// v4
            4,	// v5
            5,	// v6
            6,	// v7
            7,	// v8
            8,	// v9
            9,	// v10
            10,	// v11
            11,	// v12
            12,	// v13
            14,	// v15
            13,	// v14
            15,	// v16
            17,	// v18
            16,	// v17
            18,	// v19
            20,	// v21
            19,	// v20
            21,	// v22
            23,	// v24
            22	// v23
        };
        #endregion

    }
}
