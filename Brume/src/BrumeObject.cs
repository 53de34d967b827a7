using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Brume
{
    /// <summary>
    /// Represents an object in the 3D scene.
    /// </summary>
    
    public class BrumeObject
    {
       // -------------------
        #region Public fields
        // -------------------
        
        /// <summary>
        /// Specifies whether the object has already been initialized..
        /// </summary>
        public bool IsInitDone;
        /// <summary>
        /// Object's visibility state.
        /// </summary>
        protected bool visibility;
        /// <summary>
        /// Specifies whether the visibility state is forced.
        /// </summary>
        public bool ForcedVisibility;
        /// <summary>
        /// Specifies the forced visibility state.
        /// </summary>
        public bool ForcedVisibilityState;
        /// <summary>
        /// Specifies whether to use a global shader if it exists, or the object's shader otherwise.
        /// </summary>
        public bool UseGlobalShader;
        /// <summary>
        /// The shader that is used for graphic card programmable pipeline.
        /// </summary>
        private BrumeShader shader;

        /// <summary>
        /// Object's name.
        /// </summary>
        public String name;
        /// <summary>
        /// Direct access to the application object.
        /// </summary>
        public Brume brume;
        /// <summary>
        /// Direction vector.
        /// </summary>
        public BrumeVector Dir;
        /// <summary>
        /// Up vector.
        /// </summary>
        public BrumeVector Up;
        /// <summary>
        /// Right vector.
        /// </summary>
        public BrumeVector Right;
        /// <summary>
        /// Position vector.
        /// </summary>
        public BrumeVector Pos;
        /// <summary>
        /// Specifies whether the object uses the global size coefficients or its own coefficients.
        /// </summary>
        public bool HasGlobalSize;
        /// <summary>
        /// Global size coefficient.
        /// </summary>
        public float Size;
        /// <summary>
        /// Width size coefficient.
        /// </summary>
        public float XSize;
        /// <summary>
        /// Height size coefficient.
        /// </summary>
        public float YSize;
        /// <summary>
        /// Depth size coefficient.
        /// </summary>
        public float ZSize;
        /// <summary>
        /// Transformed size.
        /// </summary>
        public float TransformedSize;
        /// <summary>
        /// Last local transformation matrix.
        /// </summary>
        public BrumeMatrix LastLocalTransformation;
        /// <summary>
        /// Local transformation matrix.
        /// </summary>
        public BrumeMatrix LocalTransformation;
        /// <summary>
        /// Last global transformation matrix.
        /// </summary>
        public BrumeMatrix LastWorldTransformation;
        /// <summary>
        /// Global transformation matrix.
        /// </summary>
        public BrumeMatrix WorldTransformation;
        /// <summary>
        /// Specifies whether the object has a bounding volume.
        /// </summary>
        public bool HasBoundingVolume;
        /// <summary>
        /// Specifies whether the object's bounding volumes are to be displayed.
        /// </summary>
        public bool ShowBoundingVolumes;
        /// <summary>
        /// Specifies whether the parent object's world transformation is to be applied on this object.
        /// </summary>
        public bool ComputeParentTransformation;
        /// <summary>
        /// Specifies whether the object has already been transformed.
        /// </summary>
        public bool AlreadyTransformed;
        /// <summary>
        /// Specifies whether the object is part of the objects that will not be modified.
        /// </summary>
        public bool StaticObject;
        /// <summary>
        /// Square visibility distance.
        /// </summary>
        public int SqVisibilityDistance;
        /// <summary>
        /// The object's bounding sphere.
        /// </summary>
        public BrumeBoundingSphere BoundingSphere;
        /// <summary>
        /// The object's bounding box.
        /// </summary>
        public BrumeBoundingBox BoundingBox;
        /// <summary>
        /// Specifies whether the object has to always face the camera whatever its orientation.
        /// </summary>
        public bool Billboarding;

        /// <summary>
        /// The object's parent object.
        /// </summary>
        public BrumeObject Parent;
        /// <summary>
        /// The object's render states.
        /// </summary>
        public BrumeRenderStates RenderStates = new BrumeRenderStates();
        /// <summary>
        /// The object's child objects.
        /// </summary>
        public List<BrumeObject> Childs = new List<BrumeObject>(20);
        #endregion // Public fields

       // -------------------
        #region Constructor
        // -------------------

        /// <summary>
        /// Class BrumeObject constructor.
        /// </summary>
        /// <param name="brume">Reference to a Brume object instance</param>
        /// <param name="name">The object's name</param>
        public BrumeObject(Brume brume, string name)
        {
            this.brume = brume;
            this.name = name;
            mesh = null;
            meshFrame = null;
            // An object starts as its own first animation object; a complex mesh replaces this
            // with the node holding the first animated frame.
            firstAnimationObject = this;
            Pos = new BrumeVector(0, 0, 0);
            Dir = new BrumeVector(0, 0, 1);
            Up = new BrumeVector(0, 1, 0);
            Right = new BrumeVector(1, 0, 0);
            HasGlobalSize = true;
            Size = 1;
            XSize = 1;
            YSize = 1;
            ZSize = 1;
            TransformedSize = 1;
            HasBoundingVolume = false;
            ShowBoundingVolumes = false;
            AlreadyTransformed = false;
            StaticObject = false;
            ComputeParentTransformation = true;
            // -1 means no distance limit; IsVisible skips the distance test only for this exact
            // value.
            SqVisibilityDistance = -1;
            BoundingSphere = null;
            BoundingBox = null;
            LocalTransformation = BrumeMatrix.Identity;
            WorldTransformation = BrumeMatrix.Identity;
            Parent = null;
            RenderStates.Perspective = BrumeRenderParams.PERSPECTIVE_DEFAULT;
            // Render states are sized to the graphic card's texture stage count, so this must run
            // after brume is set.
            RenderStates.Init(brume.InitStates, brume.GraphicCardCaps.MaxNbrOfTextures);
            Billboarding = false;
            visibility = true;
            ForcedVisibility = false;
            ForcedVisibilityState = true;
            UseGlobalShader = true;
            // The base constructor registers every object with the engine as a top-level object;
            // AddChild and CopyMeshHierarchy take it back out when the object becomes a child.
            this.brume.AddObject(this);
        }
        #endregion // Constructor

       // -------------------
        #region Attributes
        // -------------------
        
        /// <summary>
        /// Accessor for the Shader attribute.
        /// </summary>
        public BrumeShader Shader
        {
            get
            {
                return shader;
            }

            set
            {
                shader = value;
                // Texture states depend on the pipeline: null selects fixed-function states, any
                // shader selects shader states, so assigning the same shader again resets them.
                if( shader == null )
                {
                    brume.InitTextureStatesForFixedPipeline( this );
                }
                else
                {
                    brume.InitTextureStatesForShaders( this );
                }
            }
        }
        /// <summary>
        /// The mesh associated with the object.
        /// </summary>
        private BrumeMesh mesh;
        /// <summary>
        /// The mesh's first animation object.
        /// </summary>
        private BrumeObject firstAnimationObject;
        /// <summary>
        /// Current frame being displayed.
        /// </summary>
        private BrumeMeshFrame meshFrame;
        /// <summary>
        /// The root object of the complex mesh hierarchy.
        /// </summary>
        private BrumeObject rootObject;
        /// <summary>
        /// Buffer used for the skinning computation.
        /// </summary>
        private BrumeObject[] skinningBuffer;
        /// <summary>
        /// Accessor for the Name attribute.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }
        /// <summary>
        /// Accessor for the firstAnimationObject_ attribute.
        /// </summary>
        public BrumeObject FirstAnimationObject
        {
            get
            {
                return firstAnimationObject;
            }
            set
            {
                firstAnimationObject = value;
            }
        }
        /// <summary>
        /// Accessor for the meshFrame_ attribute.
        /// </summary>
        public BrumeMeshFrame MeshFrame
        {
            get
            {
                return meshFrame;
            }
        }
        /// <summary>
        /// Accessor for the skinningBuffer attribute.
        /// </summary>
        public BrumeObject[] SkinningBuffer
        {
            get
            {
                return skinningBuffer;
            }
        }
        /// <summary>
        /// Accessor for the rootObject_ attribute.
        /// </summary>
        public BrumeObject RootObject
        {
            get
            {
                return rootObject;
            }
            set
            {
                rootObject = value;
            }
        }
        
        /// <summary>
        /// Specifies whether the object has physics and collision detection.
        /// </summary>
        private bool hasPhysicsAndCollisions;
        /// <summary>
        /// Accessor for the hasPhysicsAndCollision_ attribute.
        /// </summary>
        public bool HasPhysicsAndCollisions 
        { 
            get 
            {
                return hasPhysicsAndCollisions;
            }
            set 
            {
                // Turning physics on asks the engine for a body; without one, the generated shapes
                // go on the object itself so collision still works with no physics.
                if (value) //We had or remove physics if necessary
                {
                    PhysicsBody = brume.GeneratePhysicsBody(this);

                    if (PhysicsBody != null)
                        PhysicsBody.AddCollisionShapes(brume.GenerateCollisionShapes(this));
                    else
                        AddCollisionShapes(brume.GenerateCollisionShapes(this));
                }
                else
                {
                    // Turning physics off clears shapes only from the body; shapes added straight
                    // to the object stay in place.
                    if (PhysicsBody != null)
                    {
                        PhysicsBody.RemoveCollisionShapes();
                        // Setting the property to null also disables and disposes the old body
                        // through the PhysicsBody setter.
                        PhysicsBody = null;
                    }
                        
                }
                hasPhysicsAndCollisions = value;
            } 
        }
        /// <summary>
        /// Accessor for the mesh_ attribute.
        /// </summary>
        public BrumeMesh Mesh
        {
            get
            {
                return mesh;
            }
            set
            {
                mesh = value;
                // A complex mesh turns this object into the root of a node tree, one node per mesh
                // frame; any other mesh leaves the object as a single node with no frame.
                if ( mesh is BrumeComplexMesh )
                {
                    BrumeComplexMesh complexMesh = (BrumeComplexMesh)mesh;
                    meshFrame = complexMesh.rootFrame;
                    rootObject = this;
                    // The root takes its position and orientation from the root frame's initial
                    // transformation, replacing Pos, Dir, Up and Right.
                    SetLocalMatrix( complexMesh.rootFrame.InitialTransformation );
                    // Bounding volumes are added only when the frame has geometry with a positive
                    // sphere radius, so frames with no geometry keep HasBoundingVolume false and
                    // are never frustum culled.
                    if ( ( meshFrame.Geometry != null ) && ( meshFrame.Geometry.boundingSphereRadius > 0 ) )
                    {
                        this.AddBoundingSphere( new BrumeBoundingSphere( meshFrame.Geometry.boundingSpherePos,
                                                                        meshFrame.Geometry.boundingSphereRadius ) );
                        this.AddBoundingBox( new BrumeBoundingBox( meshFrame.Geometry.minPt,
                                                                    meshFrame.Geometry.maxPt ) );
                    }
                    //Init RenderStates for complex meshes, to render valid ambient color
                    RenderStates.MaterialAmbientColorSource = BrumeRenderParams.COLOR_SOURCE_MATERIAL;
                    RenderStates.MaterialDiffuseColorSource = BrumeRenderParams.COLOR_SOURCE_MATERIAL;

                    // The order matters: the child nodes must exist before skinning buffers and
                    // the first animation object can be resolved, because both search the built
                    // tree.
                    CopyMeshHierarchy( complexMesh.rootFrame.FirstChild, this );
                    SetupSkinningBuffers( this );
                    firstAnimationObject = FindChildByMeshFrame( complexMesh.firstAnimFrame );
                }
                else
                {
                    meshFrame = null;
                    rootObject = null;
                    // Simple meshes take material colours from the vertex colour, while complex
                    // meshes take them from the material.
                    RenderStates.MaterialAmbientColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR1;
                    RenderStates.MaterialDiffuseColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR1;
                }
            }
        }
        #endregion // Attributes

       // -------------------
        #region Mesh
        // -------------------
        
        /// <summary>
        /// Main routine in charge of mesh hierarchy creation from the frame list of a mesh.
        /// </summary>
        /// <param name="meshFrame">The mesh frame from which to copy the meshes</param>
        /// <param name="obj">The parent object of the generated hierarchy</param>
        private void CopyMeshHierarchy( BrumeMeshFrame meshFrame, BrumeObject obj )
        {
            if ( meshFrame != null )
            {
                // The node is named after its frame; FindChildByName finds it under that name.
                BrumeObject newObject = new BrumeObject( brume, meshFrame.Name );
                // The constructor has already registered the node as a top-level object, so it is
                // removed here; AddChild below removes it again, which is harmless.
                brume.RemoveObject( newObject );
                newObject.meshFrame = meshFrame;
                // Each node gets its own copy of the parent's render states, so later changes on
                // one node do not reach its siblings.
                newObject.RenderStates = new BrumeRenderStates( obj.RenderStates );
                // All nodes share the root's mesh and root object; each node renders only its own
                // frame of that mesh.
                newObject.mesh = obj.mesh;
                newObject.rootObject = obj.rootObject;
                newObject.SetLocalMatrix( meshFrame.InitialTransformation );
                if ( ( meshFrame.Geometry != null ) && ( meshFrame.Geometry.boundingSphereRadius > 0 ) )
                {
                    newObject.AddBoundingSphere( new BrumeBoundingSphere( meshFrame.Geometry.boundingSpherePos,
                                                                            meshFrame.Geometry.boundingSphereRadius ) );
                    newObject.AddBoundingBox( new BrumeBoundingBox( meshFrame.Geometry.minPt,
                                                                    meshFrame.Geometry.maxPt ) );
                }
                // Siblings are attached to the same parent and children to the new node, so the
                // object tree follows the frame tree's first-child / next-sibling links.
                obj.AddChild( newObject );

                //Recursively fill the objects childs and next
                if ( meshFrame.NextSibling != null )
                    CopyMeshHierarchy( meshFrame.NextSibling, obj );
                if ( meshFrame.FirstChild != null )
                    CopyMeshHierarchy( meshFrame.FirstChild, newObject );
            }
        }
        #endregion

       // -------------------
        #region Hierarchy
        // -------------------

        /// <summary>
        /// Adds a child object to this object.
        /// </summary>
        /// <param name="child">The child object</param>
        public void AddChild(BrumeObject child)
        {
            // A child is drawn through its parent, so it must leave the engine's top-level list
            // first or it would be processed twice.
            brume.RemoveObject(child);
            Childs.Add(child);
            child.Parent = this;
        }
        /// <summary>
        /// Removes a child object from this object.
        /// </summary>
        /// <param name="child">The child object</param>
        public void RemoveChild(BrumeObject child)
        {
            // The child is not put back into the engine's top-level list here.
            Childs.Remove(child);
            child.Parent = null;
        }
        /// <summary>
        /// Returns the direct child object with the given name.
        /// </summary>
        /// <param name="name">The child object's name</param>
        /// <returns>A child object or null</returns>
        public BrumeObject GetChild(string name)
        {
            if (Childs != null)
            {
                foreach (BrumeObject child in Childs)
                {
                    if (child.name == name)
                        return child;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first child object.
        /// </summary>
        /// <returns>The first child object or null</returns>
        public BrumeObject GetFirstChild()
        {
            if (Childs != null && Childs.Count > 0)
                return Childs[0];
            return null;
        }
        #endregion // Hierarchy

       // -------------------
        #region Bounding volumes
        // -------------------

        /// <summary>
        /// Sets the object's bounding sphere.
        /// </summary>
        /// <param name="vol">The bounding sphere</param>
        public void AddBoundingSphere(BrumeBoundingSphere vol)
        {
            HasBoundingVolume = true;
            BoundingSphere = vol;
        }
        /// <summary>
        /// Sets the object's bounding box.
        /// </summary>
        /// <param name="vol">The bounding box</param>
        public void AddBoundingBox(BrumeBoundingBox vol)
        {
            HasBoundingVolume = true;
            BoundingBox = vol;
        }
        /// <summary>
        /// Renders the object's bounding volumes in wireframe.
        /// </summary>
        public void RenderBoundingVolumes()
        {
            if (BoundingSphere != null)
            {
                BrumeMatrix sphereTransform = BrumeMatrix.Identity;
                BrumeMatrix scaling = BrumeMatrix.Identity;
                // The unit sphere mesh is scaled by the radius, then moved to the sphere's center,
                // then taken to world space; the order of the matrix products must stay this way.
                scaling.Scale(BoundingSphere.Radius, BoundingSphere.Radius, BoundingSphere.Radius);
                sphereTransform *= scaling;
                sphereTransform.M41 = BoundingSphere.Center.X;
                sphereTransform.M42 = BoundingSphere.Center.Y;
                sphereTransform.M43 = BoundingSphere.Center.Z;
                sphereTransform *= WorldTransformation;
                brume.GraphicApi.SetWorld(sphereTransform);
                BrumeMesh sphereMesh = brume.Meshes["sphereMesh"];
                brume.GraphicApi.SetMaterial(brume.DefaultMaterial);
                brume.GraphicApi.SetFillMode(BrumeRenderParams.FILL_WIREFRAME);
                sphereMesh.Render();
            }
            if (BoundingBox != null)
            {
                BrumeMatrix boxTransform = BrumeMatrix.Identity;
                BrumeMatrix scaling = BrumeMatrix.Identity;
                BrumeVector[] pts = BoundingBox.Pts;
                // Pts[0] and Pts[1] serve as the box's minimum and maximum corners; for example
                // corners (-1,0,0) and (3,2,2) give a 4×2×2 box centred at (1,1,1).
                float width = pts[1].X - pts[0].X;
                float height = pts[1].Y - pts[0].Y;
                float depth = pts[1].Z - pts[0].Z;
                BrumeVector center = new BrumeVector((pts[1].X + pts[0].X) / 2, (pts[1].Y + pts[0].Y) / 2, (pts[1].Z + pts[0].Z) / 2);
                // Scaling by the full width assumes the cube mesh spans one unit per side.
                scaling.Scale(width, height, depth);
                boxTransform *= scaling;
                boxTransform.M41 = center.X;
                boxTransform.M42 = center.Y;
                boxTransform.M43 = center.Z;
                boxTransform *= WorldTransformation;
                brume.GraphicApi.SetWorld(boxTransform);
                BrumeMesh cubeMesh = brume.Meshes["cubeMesh"];
                BrumeMaterial redMaterial = brume.Materials["redMaterial"];
                brume.GraphicApi.SetMaterial(redMaterial);
                // Texture stage 0 is cleared so the wireframe box is drawn in its plain material
                // colour.
                brume.GraphicApi.SetTexture(0, null);
                brume.GraphicApi.SetFillMode(BrumeRenderParams.FILL_WIREFRAME);
                cubeMesh.Render();
            }
        }
        #endregion // Bounding volumes

       // -------------------
        #region Visibility
        // -------------------

        /// <summary>
        /// Returns the square distance between two points.
        /// </summary>
        protected static float SqDistance(BrumeVector point1, BrumeVector point2)
        {
            // The square root is left out because callers compare against squared distances only.
            return (point1.X - point2.X) * (point1.X - point2.X) +
                   (point1.Y - point2.Y) * (point1.Y - point2.Y) +
                   (point1.Z - point2.Z) * (point1.Z - point2.Z);
        }
        /// <summary>
        /// Returns the signed distance from a plane to a point.
        /// </summary>
        protected static float DistanceToPoint(BrumePlane plane, BrumeVector pt)
        {
            // The result is a true distance only when (A,B,C) has unit length; the culling code
            // depends on this to compare it with a radius.
            return plane.A * pt.X + plane.B * pt.Y + plane.C * pt.Z + plane.D;
        }
        /// <summary>
        /// Computes and returns the object's visibility state for the active camera.
        /// </summary>
        /// <returns>The visibility state</returns>
        public virtual bool IsVisible()
        {
            // Every test is checked in order and the first one that matches decides the result;
            // that result is also kept in the visibility field for GetVisibility.
            if (brume.ActiveCamera == null)
            {
                visibility = false;
            }
            else if (!brume.ActiveCamera.ShowOnlyVisibleObjects)
            {
                // During a render-to-texture pass, only objects marked for it are drawn, and HUD
                // objects never are.
                if (brume.EngineRenderStates.RenderOnTexture &&
                    (!RenderStates.RenderOnTexture || RenderStates.Perspective == BrumeRenderParams.PERSPECTIVE_HUD))
                {
                    visibility = false;
                }
                else if (ForcedVisibility)
                {
                    visibility = ForcedVisibilityState;
                }
                else if (meshFrame != null && !rootObject.IsFrameVisible(this))
                {
                    visibility = false;
                }
                else if (!brume.ActiveCamera.FrustumCulling || RenderStates.Perspective != BrumeRenderParams.PERSPECTIVE_DEFAULT)
                {
                    visibility = true;
                }
                else if (!HasBoundingVolume)
                {
                    visibility = true;
                }
                else
                {
                    float distance;
                    if (SqVisibilityDistance != -1)
                    {
                        BrumeVector worldPos = new BrumeVector(WorldTransformation.M41, WorldTransformation.M42, WorldTransformation.M43);
                        // The object's world position is checked against SqVisibilityDistance, a
                        // squared distance, so 10000 means 100 units away.
                        if (SqDistance(brume.ActiveCamera.Pos, worldPos) > SqVisibilityDistance)
                        {
                            visibility = false;
                            return visibility;
                        }
                    }
                    // A quick sphere test against the camera's own bounding sphere rejects far
                    // objects before the plane tests.
                    if (brume.ActiveCamera.BoundingSphere != null && BoundingSphere != null &&
                        !brume.ActiveCamera.BoundingSphere.IntersectsTransformedSphere(BoundingSphere))
                    {
                        visibility = false;
                        return visibility;
                    }

                    BrumePlane plane;
                    bool intersectsFrustum = false;
                    if (BoundingSphere != null)
                    {
                        for (int i = 0; i < 6; ++i)
                        {
                            plane = brume.ActiveCamera.FrustumPlanes[i];
                            distance = DistanceToPoint(plane, BoundingSphere.TransformedCenter);
                            // The whole sphere lies behind this plane, so the object is outside
                            // the view.
                            if (distance + BoundingSphere.TransformedRadius < 0)
                            {
                                visibility = false;
                                return visibility;
                            }
                            // The sphere crosses this plane, so the sphere alone cannot settle it
                            // and the box test runs.
                            if (Math.Abs(distance) - BoundingSphere.TransformedRadius < 0)
                                intersectsFrustum = true;
                        }
                    }
                    // The box test runs only when there is no sphere, or when the sphere crossed a
                    // plane; a sphere wholly inside all six planes is accepted as it is.
                    if (BoundingBox != null && (BoundingSphere == null || intersectsFrustum))
                    {
                        for (int i = 0; i < 6; ++i)
                        {
                            int nbrPtsInFront = 8;
                            plane = brume.ActiveCamera.FrustumPlanes[i];
                            for (int j = 0; j < 8; ++j)
                            {
                                distance = DistanceToPoint(plane, BoundingBox.TransformedPts[j]);
                                if (distance < 0)
                                    nbrPtsInFront--;
                            }
                            // All eight corners behind one plane means the box is outside. A box
                            // that straddles planes near a corner of the view can still be
                            // reported visible.
                            if (nbrPtsInFront == 0)
                            {
                                visibility = false;
                                return visibility;
                            }
                        }
                    }
                    visibility = true;
                }
            }
            return visibility;
        }
        /// <summary>
        /// Returns whether a frame of the object's hierarchy is visible.
        /// </summary>
        /// <param name="frame">The frame object</param>
        /// <returns>The visibility state</returns>
        public virtual bool IsFrameVisible(BrumeObject frame)
        {
            // The base class shows every frame; subclasses override this to hide frames of a
            // hierarchy.
            return true;
        }
        /// <summary>
        /// Returns the last computed visibility state.
        /// </summary>
        /// <returns>The visibility state</returns>
        public bool GetVisibility()
        {
            return visibility;
        }
        #endregion // Visibility

       // -------------------
        #region Transformation
        // -------------------

        /// <summary>
        /// Orients the object.
        /// </summary>
        /// <param name="dir">The direction vector</param>
        /// <param name="up">The up vector</param>
        public virtual void Orient(BrumeVector dir, BrumeVector up)
        {
            Dir = dir;
            Up = up;
            // Right is Up × Dir and is normalized, but Dir and Up are stored as given, so callers
            // must pass unit, perpendicular vectors if the matrix should be orthonormal.
            Right = BrumeVector.Cross(up, dir);
            Right.Normalize();
        }
        /// <summary>
        /// Sets the object's orientation and position from a local matrix.
        /// </summary>
        /// <param name="transform">The local matrix</param>
        public void SetLocalMatrix(BrumeMatrix transform)
        {
            // Rows 1–3 are Right, Up and Dir and row 4 is Pos, matching the layout GetLocalMatrix
            // writes, so the two methods are inverses. Any scale in the matrix stays in these
            // vectors.
            Right = new BrumeVector(transform.M11, transform.M12, transform.M13);
            Up = new BrumeVector(transform.M21, transform.M22, transform.M23);
            Dir = new BrumeVector(transform.M31, transform.M32, transform.M33);
            Pos = new BrumeVector(transform.M41, transform.M42, transform.M43);
        }
        /// <summary>
        /// Builds the local matrix from the object's orientation and position.
        /// </summary>
        /// <returns>The local matrix</returns>
        public BrumeMatrix GetLocalMatrix()
        {
            BrumeMatrix localMatrix = BrumeMatrix.Identity;
            localMatrix.M11 = Right.X;
            localMatrix.M12 = Right.Y;
            localMatrix.M13 = Right.Z;
            localMatrix.M21 = Up.X;
            localMatrix.M22 = Up.Y;
            localMatrix.M23 = Up.Z;
            localMatrix.M31 = Dir.X;
            localMatrix.M32 = Dir.Y;
            localMatrix.M33 = Dir.Z;
            localMatrix.M41 = Pos.X;
            localMatrix.M42 = Pos.Y;
            localMatrix.M43 = Pos.Z;
            return localMatrix;
        }
        #endregion // Transformation

       // -------------------
        #region Collision
        // -------------------
        /// <summary>
        /// The object's collision shape.
        /// By implementation, the world collision detection implemented in Brume
        /// will check collision for an object only if it has at least one collision shape.
        /// If you need collision detection even for objects i-e. that do not have physics
        /// params, but that have collision shapes, you can set collision shapes and keep
        /// body to null (physbody_).
        /// If you create a physics body to your objet, brume will automatically move
        /// the attached collision shape(s) according to the new physics body position.
        /// 
        /// So it is possible to have :
        /// o collision shapes has collisionBody_ is null
        /// o no physics + no shape (recommended for performance).
        /// o physics + shape(s) : default behavior !
        /// physics and no shape is not supported !
        /// </summary>
        private List<BrumeCollisionShape> collisionShapes;

        /// <summary>
        /// Returns the collisionShape_ attribute.
        /// </summary>
        /// <returns>The collision shape</returns>
        public BrumeCollisionShape GetCollisionShape()
        {
            return GetCollisionShape( 0 );
        }

        /// <summary>
        /// Returns a collision shape from its index in the collisionShapes_ list.
        /// </summary>
        /// <param name="index">The shape's index</param>
        /// <returns>the collision shape</returns>
        public BrumeCollisionShape GetCollisionShape( int index )
        {
            // A negative index is not rejected here; only indexes past the end of the list return
            // null.
            if ( ( collisionShapes != null ) && ( collisionShapes.Count > index ) )
            {
                return collisionShapes[index];
            }
            else
                return null;
        }
        /// <summary>
        /// Returns collisionShapes_ attribute.
        /// </summary>
        /// <returns></returns>
        public List<BrumeCollisionShape> GetCollisionShapes()
        {
            return collisionShapes;
        }
        /// <summary>
        /// Returns whether there are shapes in the collision shapes list.
        /// </summary>
        /// <returns>the answer</returns>
        public bool HasCollisionShapes()
        {
            if ( collisionShapes == null )
                return false;
            return ( collisionShapes.Count > 0 );
        }
        /// <summary>
        /// Add a shape to the shapes list.
        /// </summary>
        /// <param name="shape">the shape to add</param>
        public void AddCollisionShape( BrumeCollisionShape shape )
        {
            if ( collisionShapes == null )
                collisionShapes = new List<BrumeCollisionShape>( 1 );
            collisionShapes.Add( shape );
        }
        /// <summary>
        /// Adds a bunch of shapes to the shapes list.
        /// </summary>
        /// <param name="shapes">the shapes list</param>
        public void AddCollisionShapes( List<BrumeCollisionShape> shapes )
        {
            if ( collisionShapes == null )
                collisionShapes = new List<BrumeCollisionShape>( shapes.Count );
            collisionShapes.AddRange( shapes );
        }
        /// <summary>
        /// Remove a certain shape from the shapes list
        /// </summary>
        /// <param name="shape">This shape will be removed from the shapes list</param>
        public void RemoveCollisionShape( BrumeCollisionShape shape )
        {
            if ( collisionShapes != null )
                if ( collisionShapes.Contains( shape ) )
                    collisionShapes.Remove( shape );
        }
        /// <summary>
        /// Clears the shapes list.
        /// </summary>
        public void RemoveCollisionShapes()
        {
            if ( collisionShapes != null )
                collisionShapes.Clear();
        }

        #endregion // Collision

       // -------------------
        #region Physics
        // -------------------
        /// <summary>
        /// The object's physics component.
        /// </summary>
        private BrumePhysicsObject physicsBody;
        /// <summary>
        /// Accessor for the physicsBody attribute.
        /// </summary>
        public BrumePhysicsObject PhysicsBody
        {
            get
            {
                return physicsBody;
            }
            set
            {
                // Giving a new body first strips the old body's shapes, disables it and frees its
                // native ODE body; the old body object must not be used after it is replaced.
                if ( physicsBody != null )
                {
                    physicsBody.RemoveCollisionShapes();
                    physicsBody.OdeBody.Enabled = false;
                    physicsBody.OdeBody.Dispose();
                    physicsBody = null;
                }
                    

                physicsBody = value;
            }
        }
        #endregion // Physics

       // -------------------
        #region Animation
        // -------------------
        /// <summary>
        /// Object's animation.
        /// </summary>
        private BrumeAnimation animation;
        /// <summary>
        /// Accessor for the Animation attribute.
        /// </summary>
        public BrumeAnimation Animation
        {
            get
            {
                return animation;
            }
            set
            {
                // Check old animation MutedObjects if necessary
                BrumeAnimation oldAnimation = animation;
                // The old animation's cache is reset before the field changes, while animation
                // still points to it.
                if (oldAnimation != null)
                    oldAnimation.ResetCache(animation.Name);

                animation = value;
                if (animation != null)
                {
                    // Before a new animation starts, local transformations go back to the frame's
                    // initial pose; the animation manager then drives the object each frame.
                    ResetLocalTransformationsToInitial(this);
                    // Add object to the list of animated meshes
                    BrumeAnimationManager.AddObject( this );
                }
                else// Remove object from the list of animated meshes
                    BrumeAnimationManager.RemoveObject( this );
                // Play time and the terminated flag are reset for any assignment, including null.
                animationStates.CurrentTime = 0;
                AnimationStates.Terminated = false;

                OnAnimationChange(oldAnimation);
            }
        }
        
        /// <summary>
        /// Reset orientation to default, and if resetChilds parameter is true,
        /// do it for all child objects too.
        /// </summary>
        /// <param name="resetChilds">Propagate to child objects</param>
        public void ResetOrientation(bool resetChilds)
        {
            Orient(BrumeTools.Z_AXIS, BrumeTools.Y_AXIS);

            if (resetChilds)
            {
                foreach (BrumeObject child in Childs)
                {
                    child.ResetOrientation(resetChilds);
                }
            }
        }

        /// <summary>
        /// Reset local transformation of an object and his childs to initial transformation.
        /// </summary>
        /// <param name="obj">Object to reset</param>
        public void ResetLocalTransformationsToInitial(BrumeObject obj)
        {
            // This copies each node's own initial frame transformation into it. It happens only
            // when both the node and this object have a frame.
            if (obj.MeshFrame != null && MeshFrame != null)
                obj.LocalTransformation = obj.MeshFrame.InitialTransformation;

            foreach (BrumeObject child in obj.Childs)
            {
                ResetLocalTransformationsToInitial(child);
            }
        }

        /// <summary>
        /// Represents an animation's lifetime.
        /// </summary>
        private BrumeAnimationStates animationStates = new BrumeAnimationStates();
        /// <summary>
        /// Represents an animation's lifetime.
        /// </summary>
        public BrumeAnimationStates AnimationStates
        {
            get { return animationStates; }
            set { animationStates = value; }
        }
        #endregion // Animation

       // -------------------
        #region Events
        // -------------------
        /// <summary>
        /// Represents an animation event callback.
        /// </summary>
        public delegate void BrumeAnimationHandler(BrumeObject sender);
        /// <summary>
        /// Event called when the animation end.
        /// </summary>
        public event BrumeAnimationHandler AnimationEnd;
        /// <summary>
        /// Trigger the animationEnd event.
        /// </summary>
        public virtual void OnAnimationEnd()
        {
            if (AnimationEnd != null)
                AnimationEnd(this);
        }
        /// <summary>
        /// Event called at each animation keyframe.
        /// </summary>
        public event BrumeAnimationHandler AnimationKeyFrame;
        /// <summary>
        /// Trigger the AnimationKeyFrame event.
        /// </summary>
        public virtual void OnAnimationKeyFrame()
        {
            if (AnimationKeyFrame != null)
                AnimationKeyFrame(this);
        }
        /// <summary>
        /// Event called after each animation keyframe.
        /// </summary>
        public event BrumeAnimationHandler AfterAnimationKeyFrame;
        /// <summary>
        /// Trigger the AfterAnimationKeyFrame event.
        /// </summary>
        public virtual void OnAfterAnimationKeyFrame()
        {
            if (AfterAnimationKeyFrame != null)
                AfterAnimationKeyFrame(this);
        }

        /// <summary>
        /// Represents an animation change event callback.
        /// </summary>
        public delegate void BrumeAnimationChangeHandler(BrumeObject sender, BrumeAnimation oldAnimation);
        /// <summary>
        /// Event called when the animation changes.
        /// </summary>
        public event BrumeAnimationChangeHandler AnimationChange;
        /// <summary>
        /// Trigger the animationChange event.
        /// </summary>
        public virtual void OnAnimationChange(BrumeAnimation oldAnimation)
        {
            if (AnimationChange != null)
                AnimationChange(this, oldAnimation);
        }

        /// <summary>
        /// Event called when the object is initialized.
        /// </summary>
        public event BrumeObjectSimpleDelegate InitEvent;
        /// <summary>
        /// This method calls the InitEvent callback method.
        /// </summary>
        public virtual void Init()
        {
            if (InitEvent != null)
                InitEvent(this);
        }

        /// <summary>
        /// Event called when the object is destroyed.
        /// </summary>
        public event BrumeObjectSimpleDelegate DestroyEvent;
        /// <summary>
        /// This method calls the DestroyEvent callback method.
        /// </summary>
        public virtual void Destroy()
        {
            if (DestroyEvent != null)
                DestroyEvent(this);
        }

        /// <summary>
        /// Event called to move the object.
        /// </summary>
        public event BrumeObjectMoveDelegate MoveEvent;
        /// <summary>
        /// This method calls the MoveEvent callback methods.
        /// </summary>
        /// <param name="fElapsedTime">The time between the last and the current frame</param>
        public virtual void Move(float fElapsedTime)
        {
            if (MoveEvent != null)
                MoveEvent(this, fElapsedTime);
        }

        /// <summary>
        /// Event called to get information necessary to the graphic card right configuration before rendering.
        /// </summary>
        public event BrumeObjectSimpleDelegate BeforeRenderEvent;
        /// <summary>
        /// This method calls the BeforeRenderEvent callback method.
        /// </summary>
        public virtual void OnBeforeRender()
        {
            if (BeforeRenderEvent != null)
                BeforeRenderEvent(this);
        }

        /// <summary>
        /// Event called to let the opportunity to specify special params directly
        /// between the shader's BeginPass and EndPass.
        /// </summary>
        public event BrumeObjectSimpleDelegate BeforeShader;
        /// <summary>
        /// This method calls the BeforeShader callback methods.
        /// </summary>
        public virtual void OnBeforeShader()
        {
            if (BeforeShader != null)
                BeforeShader(this);
        }

        /// <summary>
        /// Event called when the collisionEvent is launched.
        /// </summary>
        public event BrumeCollisionDelegate CollisionEvent;

        /// <summary>
        /// Called when the collisionEvent is launched.
        /// This method calls the CollisionEvent callback methods.
        /// </summary>
        /// <param name="otherShape">The shape the object has been hit by</param>
        /// <param name="contacts">Contacts in Ode native data form</param>
        public virtual void OnCollision(BrumeCollisionShape otherShape, List<BrumeCollisionContact> contacts)
        {
            if (CollisionEvent != null)
                CollisionEvent(this, otherShape, contacts);
        }

        /// <summary>
        /// Event called to add a callback before the object is rendered.
        /// </summary>
        public event BrumeObjectSimpleDelegate RenderEvent;
        /// <summary>
        /// This method calls the RenderEvent callback methods.
        /// </summary>
        public virtual void Render()
        {
            if (RenderEvent != null)
                RenderEvent(this);

            if (mesh != null)
            {
                // Without a shader the mesh is drawn once; with one, shader.Begin chooses how many
                // passes to run.
                int pass = 1; // default, no shader
                BrumeShader shader = null;
                // The global shader wins over the object's own shader unless UseGlobalShader is
                // false.
                if (brume.GlobalShader != null && UseGlobalShader)
                    shader = brume.GlobalShader;
                else if( Shader != null )
                    shader = Shader;
                //Local shader if defined, otherwise use default one.
    
                if (shader != null)
                {
                    // Called callback to let the opportunity to specify special params directly 
                    // between the shader's BeginPass and EndPass.
                    OnBeforeShader();
                    pass = shader.Begin(this);
                }

                // A pass count of -1 makes this loop run zero times, and End is then skipped as
                // well.
                for (int i = 0; i < pass; ++i)
                {
                    if (shader != null)
                        shader.BeginPass(i);

                    if (mesh is BrumeComplexMesh && meshFrame != null)
                    {
                        // The skinning buffer lives on the shared geometry, so each node points it
                        // at its own bone objects just before drawing.
                        if (meshFrame.Geometry != null && meshFrame.Geometry.skinningInfo != null)
                            meshFrame.Geometry.skinningInfo.skinningBuffer = skinningBuffer;

                        ((BrumeComplexMesh)mesh).RenderFrame(meshFrame);
                        
                    }
                    else
                        mesh.Render();

                    if (shader != null)
                        shader.EndPass();
                }

                if (shader != null && pass != -1)
                    shader.End();
            }
        }
        /// <summary>
        /// Calls the BrumeMesh.RenderSubset(int subset) callback.
        /// </summary>
        /// <param name="geometry">The mesh geometry</param>
        /// <param name="subset">The mesh subset</param>
        public virtual void RenderGeometrySubset(BrumeMeshGeometry geometry, int subset)
        {
            if (mesh != null)
            {
                if (mesh is BrumeComplexMesh)
                {
                    BrumeComplexMesh complexMesh = (BrumeComplexMesh)mesh;
                    // The cached previous material is cleared so the subset always sets its own
                    // material.
                    complexMesh.ResetPreviousMaterial();
                    
                    if (geometry.skinningInfo != null)
                        geometry.skinningInfo.skinningBuffer = skinningBuffer;

                    complexMesh.RenderSubset(geometry, subset);
                }
                else
                    this.Render();
            }
        }

        #endregion // Events

        // ---------------------------------
        // Utilities methods
        // ---------------------------------
        #region Utilities
        /// <summary>
        /// Configures the skinning buffers for the current mesh.
        /// </summary>
        /// <param name="frame"></param>
        protected void SetupSkinningBuffers(BrumeObject frame)
        {
            if (frame.MeshFrame != null && frame.MeshFrame.Geometry != null)
                SetupSkinningBuffer(frame);

            foreach (BrumeObject child in frame.Childs)
            {
                SetupSkinningBuffers(child);
            }
        }
        /// <summary>
        /// Configures the skinning buffers for the current mesh by frame.
        /// </summary>
        /// <param name="frame"></param>
        private void SetupSkinningBuffer(BrumeObject frame)
        {
            // Each entry of skinningInfo.frames is matched to the node built for that frame, found
            // by searching down from this object, so bone matrices can later be read from live
            // objects. A frame that cannot be found leaves a null entry.
            BrumeMeshGeometry geom = frame.meshFrame.Geometry;

            if (geom.skinningInfo != null)
            {
                frame.skinningBuffer = new BrumeObject[geom.skinningInfo.frames.Length];

                for (int i = 0; i < geom.skinningInfo.frames.Length; ++i)
                {
                    frame.skinningBuffer[i] = FindChildByMeshFrame(geom.skinningInfo.frames[i]);
                }
            }
        }

        /// <summary>
        /// Find a child object by mesh frame
        /// </summary>
        /// <param name="frame">BrumeMeshFrame to search</param>
        /// <returns>A child object or null</returns>
        public BrumeObject FindChildByMeshFrame(BrumeMeshFrame frame)
        {
            BrumeObject result = null;

            // Search is depth-first and includes this object; the first match found is returned.
            if (meshFrame == frame)
                result = this;
            else
            {
                foreach (BrumeObject child in Childs)
                {
                    result = child.FindChildByMeshFrame(frame);
                    if (result != null)
                        return result;
                }
            }
            return result;
        }

        
        /// <summary>
        /// Find a child object by name.
        /// </summary>
        /// <param name="name">Child object name to search</param>
        /// <returns>A child object or null</returns>
        public BrumeObject FindChildByName(string name)
        {
            // The short form ignores case.
            return FindChildByName(name, false);
        }
        /// <summary>
        /// Find a child object by name.
        /// </summary>
        /// <param name="name">Child object name to search</param>
        /// <param name="caseSensitive">Specifies whether to ignore or not the case in name comparison</param>
        /// <returns>A child object or null</returns>
        public BrumeObject FindChildByName(string name, bool caseSensitive)
        {
            BrumeObject result = null;

            // Both names are lower-cased with the current culture; a null name on either side
            // throws.
            if ((!caseSensitive && this.name.ToLower() == name.ToLower()) ||
                (caseSensitive && this.name == name))
            {
                result = this;
            }
            else
            {
                foreach (BrumeObject child in Childs)
                {
                    result = child.FindChildByName(name, caseSensitive);
                    if (result != null)
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Retrieve the transformation matrix to move from this object coord system
        /// to the context coord system.
        /// </summary>
        /// <returns></returns>
        public BrumeMatrix GetToWorldMatrix()
        {
            BrumeObject curObject = this.Parent;

            BrumeMatrix toWorldMatrix = BrumeMatrix.Identity;

            while (curObject != null)
            {
                // Parent local matrices are multiplied in the order from the nearest parent up to
                // the root. This object's own local matrix is not included.
                toWorldMatrix *= curObject.GetLocalMatrix();
                curObject = curObject.Parent;
            }

            return toWorldMatrix;
        }

        /// <summary>
        /// Move the object to his last transformation.
        /// </summary>
        public virtual void MoveToLastTransformation()
        {
            // The stored world matrix is restored directly; it is not rebuilt from the parent.
            this.SetLocalMatrix(this.LastLocalTransformation);
            this.LocalTransformation = this.LastLocalTransformation;
            this.WorldTransformation = this.LastWorldTransformation;
            // Objects without a physics body have their collision shapes queued so they move back
            // with the object.
            if (PhysicsBody == null)
                brume.CollisionWorld.AddShapesToRollback(this);
        }
        /// <summary>
        /// Move the object only to his last position.
        /// </summary>
        public virtual void MoveToLastPosition()
        {
            // Only the translation row goes back; rotation and scale stay as they are now.
            Pos.X = LastLocalTransformation.M41;
            Pos.Y = LastLocalTransformation.M42;
            Pos.Z = LastLocalTransformation.M43;
            this.LocalTransformation.M41 = this.LastLocalTransformation.M41;
            this.LocalTransformation.M42 = this.LastLocalTransformation.M42;
            this.LocalTransformation.M43 = this.LastLocalTransformation.M43;
            this.WorldTransformation.M41 = this.LastWorldTransformation.M41;
            this.WorldTransformation.M42 = this.LastWorldTransformation.M42;
            this.WorldTransformation.M43 = this.LastWorldTransformation.M43;
            if (PhysicsBody == null)
                brume.CollisionWorld.AddShapesToRollback(this);
        }
        #endregion // Utilities    
    }
}
