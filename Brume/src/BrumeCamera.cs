/*
 * Maintains a camera's view, projection and billboard matrices. When culling is on, it also keeps
 * six world-space frustum planes and a bounding sphere around the frustum, all recomputed on each
 * Render from the camera's local matrix. The constructors register the camera in the engine's
 * camera list and build a perspective projection from the engine's width and height;
 * ChangeNearFarDistances rebuilds that projection. For render-to-texture passes, ComputeReflection
 * must run before Render so that the reflected view replaces the normal one. Debug objects for the
 * frustum are created once when ShowFrustum is set, and picking rays are unprojected through the
 * latest view and projection.
 */
namespace Brume {
    using System;
	using System.Drawing;
    using Microsoft.DirectX;

    public class BrumeCamera : BrumeObject {
        private bool active = false;
        /// <summary>
        /// Inverse of the view matrix with its translation row zeroed, so it holds only the
        /// camera's rotation; billboarded particles such as BrumeSnow's read it to face the camera.
        /// </summary>
        public BrumeMatrix BillboardMatrix;
        public BrumeMatrix ProjectionMatrix;
        public BrumeMatrix ViewMatrix;
        /// <summary>
        /// Set only by ComputeReflection; Render copies it into ViewMatrix whenever the engine
        /// renders to a texture, so it must be computed before such a pass.
        /// </summary>
        public BrumeMatrix ReflectedViewMatrix;

        private float nearDistance;
        private float farDistance;

        public bool FrustumCulling;
        public bool ShowOnlyVisibleObjects;
        public BrumePlane[] FrustumPlanes;
        /// <summary>
        /// World-space frustum corners refilled by ComputeFrustumPanes: indices 0 to 3 come from
        /// clip z of -1 and 4 to 7 from clip z of 1.
        /// </summary>
        private BrumeVector[] frustumPoints;

        public bool ShowFrustum;
        /// <summary>
        /// Debug object for ShowFrustum; frustum, cameraObj and bSphere are created together on
        /// first need and reused afterwards.
        /// </summary>
        private BrumeObject frustum;

        private BrumeObject cameraObj;

        private BrumeObject bSphere;

        /// <summary>
        /// Setting true also calls SetActiveCamera on the engine; setting false only clears the
        /// flag and makes no call into the engine.
        /// </summary>
        public bool Active { get { return this.active; } set { this.active = value; if(this.active) this.brume.SetActiveCamera(this); } }
        public float NearDistance { get { return this.nearDistance; } }
        public float FarDistance { get { return this.farDistance; } }

        /// <summary>
        /// The projection is built with the default near 1 and far 100, and ComputeProjection
        /// divides by the engine's height, so the engine size must already be usable here.
        /// </summary>
        public BrumeCamera(Brume brume, string name, BrumeVector pos, BrumeVector dir, BrumeVector up) : base(brume, name) {
            this.Pos = pos;
            this.Orient(dir, up);
			
            this.active = false;

            this.ShowFrustum = false;
            this.frustum = null;

            this.nearDistance = 1;
            this.farDistance = 100;
            this.ComputeProjection();
		
            this.FrustumCulling = true;
            this.FrustumPlanes = new BrumePlane[6];
            for(int i = 0; i < 6; i++)
                this.FrustumPlanes[i] = new BrumePlane();
            this.frustumPoints = new BrumeVector[8];

			this.ShowOnlyVisibleObjects = false;

            this.RenderStates.RenderOnTexture = false;

            // Takes the camera out of the collection RemoveObject works on and lists it in Cameras
            // instead.
            this.brume.RemoveObject(this);
            this.brume.Cameras.Add(this);
        }

        /// <summary>
        /// Same setup as the other constructor, but position and orientation stay as the base class
        /// leaves them.
        /// </summary>
        public BrumeCamera(Brume brume, string name) : base(brume, name) {
            this.active = false;

            this.ShowFrustum = false;
            this.frustum = null;

            this.nearDistance = 1;
            this.farDistance = 100;
            this.ComputeProjection();
		
            this.FrustumCulling = true;
            this.FrustumPlanes = new BrumePlane[6];
            for(int i = 0; i < 6; i++)
                this.FrustumPlanes[i] = new BrumePlane();
            this.frustumPoints = new BrumeVector[8];

			this.ShowOnlyVisibleObjects = false;

            this.RenderStates.RenderOnTexture = false;
			
            this.brume.RemoveObject(this);
            this.brume.Cameras.Add(this);
        }

        public override void Orient(BrumeVector dir, BrumeVector up) {
            base.Orient(dir, up);
        }

        public override void Render() {
            // The view matrix is the inverse of the camera's local matrix, mapping world
            // coordinates into camera space.
            this.ViewMatrix = this.GetLocalMatrix();
            this.ViewMatrix.Invert();

            // During a render-to-texture pass the stored reflected view replaces the normal one,
            // so the culling and billboard matrix below follow the mirrored camera.
            if(this.brume.EngineRenderStates.RenderOnTexture) {
                ViewMatrix = this.ReflectedViewMatrix;
            }

            if(this.FrustumCulling) {
                this.ComputeFrustumPanes(this.ViewMatrix);
            }

            // Inverting the view again gives the camera's orientation in world space; zeroing the
            // translation keeps only rotation, so each billboard can supply its own position.
            this.BillboardMatrix = this.ViewMatrix;
            this.BillboardMatrix.Invert();
            this.BillboardMatrix.M41 = 0;
            this.BillboardMatrix.M42 = 0;
            this.BillboardMatrix.M43 = 0;
        }

        /// <summary>
        /// Recomputes the unreflected ViewMatrix, reflects a copy about the plane and stores the
        /// product. Render only reads the stored value, so call this before Render in a
        /// render-to-texture pass.
        /// </summary>
        public BrumeMatrix ComputeReflection(BrumePlane plane) {
            this.ViewMatrix = this.GetLocalMatrix();
            this.ViewMatrix.Invert();
            BrumeMatrix view2 = this.ViewMatrix;

            view2.Reflect(plane);

            this.ReflectedViewMatrix = (view2 * this.ViewMatrix);
            return this.ReflectedViewMatrix;
        }

        public void ComputeFrustumPanes(BrumeMatrix mat) {
            // Combining view and projection lets one inverse carry clip-space points to world
            // space and lets the planes below be read from a single matrix; it uses the ViewMatrix
            // Render has just set.
            BrumeMatrix matProjection = this.ViewMatrix * this.ProjectionMatrix;
            BrumeMatrix matInverse = matProjection;
            matInverse.Invert();
            // The eight corners of the clip-space box, at x and y of plus or minus 1 and z of -1
            // or 1, are carried back to world space through the inverse to outline the frustum.
            this.frustumPoints[0].X = -1;
            this.frustumPoints[0].Y = 1;
            this.frustumPoints[0].Z = -1;

            this.frustumPoints[1].X = 1;
            this.frustumPoints[1].Y = 1;
            this.frustumPoints[1].Z = -1;

            this.frustumPoints[2].X = -1;
            this.frustumPoints[2].Y = -1;
            this.frustumPoints[2].Z = -1;

            this.frustumPoints[3].X = 1;
            this.frustumPoints[3].Y = -1;
            this.frustumPoints[3].Z = -1;

            this.frustumPoints[4].X = -1;
            this.frustumPoints[4].Y = 1;
            this.frustumPoints[4].Z = 1;

            this.frustumPoints[5].X = 1;
            this.frustumPoints[5].Y = 1;
            this.frustumPoints[5].Z = 1;

            this.frustumPoints[6].X = -1;
            this.frustumPoints[6].Y = -1;
            this.frustumPoints[6].Z = 1;

            this.frustumPoints[7].X = 1;
            this.frustumPoints[7].Y = -1;
            this.frustumPoints[7].Z = 1;

            int i;
            for(i = 0; i < 8; i++) {
                this.frustumPoints[i] = BrumeVector.Transform(this.frustumPoints[i], matInverse);
            }

            float radius = 0.0f;
            BrumeVector center;
            // p1 is the midpoint of opposite corners 0 and 3, the centre of the z = -1 face; p2 is
            // likewise the centre of the z = 1 face.
            BrumeVector p1 = this.frustumPoints[3] - this.frustumPoints[0];
            p1.X = p1.X / 2.0f;
            p1.Y = p1.Y / 2.0f;
            p1.Z = p1.Z / 2.0f;
            p1 = this.frustumPoints[0] + p1;

            BrumeVector p2 = this.frustumPoints[7] - this.frustumPoints[4];
            p2.X = p2.X / 2.0f;
            p2.Y = p2.Y / 2.0f;
            p2.Z = p2.Z / 2.0f;
            p2 = this.frustumPoints[4] + p2;

            // The centre sits 65 percent of the way from p1 to p2, so face centres at z 0 and z
            // 100 give a centre at z 65. The radius is the distance from that centre to corner 4
            // on the z = 1 face.
            center = p2 - p1;
            center *= (0.65f);
            center = p1 + center;

            BrumeVector temp = this.frustumPoints[4] - center;
            radius = (float)System.Math.Sqrt(temp.X * temp.X + temp.Y * temp.Y + temp.Z * temp.Z);
            if(this.BoundingSphere == null) {
                this.BoundingSphere = new BrumeBoundingSphere(center, radius);
            } else {
                this.BoundingSphere.Center = center;
                this.BoundingSphere.Radius = radius;
            }

            // The corners are already in world space, so the transformed centre and radius equal
            // the plain ones.
            this.BoundingSphere.TransformedCenter = center;
            this.BoundingSphere.TransformedRadius = radius;

            // Each plane is a sum or difference of columns of the combined matrix, with normals
            // pointing into the frustum. Plane 0 uses the third column alone, plane 1 the fourth
            // minus the third, planes 2 and 3 the fourth plus and minus the first, and planes 4
            // and 5 the fourth minus and plus the second.
            this.FrustumPlanes[0].A = matProjection.M13;
            this.FrustumPlanes[0].B = matProjection.M23;
            this.FrustumPlanes[0].C = matProjection.M33;
            this.FrustumPlanes[0].D = matProjection.M43;
            this.FrustumPlanes[0].Normalize();
            // Normal is copied after Normalize so it matches the stored coefficients; the same
            // order holds for every plane below.
            this.FrustumPlanes[0].Normal = new BrumeVector(this.FrustumPlanes[0].A, this.FrustumPlanes[0].B, this.FrustumPlanes[0].C);
			
            this.FrustumPlanes[1].A = matProjection.M14 - matProjection.M13;
            this.FrustumPlanes[1].B = matProjection.M24 - matProjection.M23;
            this.FrustumPlanes[1].C = matProjection.M34 - matProjection.M33;
            this.FrustumPlanes[1].D = matProjection.M44 - matProjection.M43;
            this.FrustumPlanes[1].Normalize();
            this.FrustumPlanes[1].Normal = new BrumeVector(this.FrustumPlanes[1].A, this.FrustumPlanes[1].B, this.FrustumPlanes[1].C);
			
            this.FrustumPlanes[2].A = matProjection.M14 + matProjection.M11;
            this.FrustumPlanes[2].B = matProjection.M24 + matProjection.M21;
            this.FrustumPlanes[2].C = matProjection.M34 + matProjection.M31;
            this.FrustumPlanes[2].D = matProjection.M44 + matProjection.M41;
            this.FrustumPlanes[2].Normalize();
            this.FrustumPlanes[2].Normal = new BrumeVector(this.FrustumPlanes[2].A, this.FrustumPlanes[2].B, this.FrustumPlanes[2].C);
			
            this.FrustumPlanes[3].A = matProjection.M14 - matProjection.M11;
            this.FrustumPlanes[3].B = matProjection.M24 - matProjection.M21;
            this.FrustumPlanes[3].C = matProjection.M34 - matProjection.M31;
            this.FrustumPlanes[3].D = matProjection.M44 - matProjection.M41;
            this.FrustumPlanes[3].Normalize();
            this.FrustumPlanes[3].Normal = new BrumeVector(this.FrustumPlanes[3].A, this.FrustumPlanes[3].B, this.FrustumPlanes[3].C);
			
            this.FrustumPlanes[4].A = matProjection.M14 - matProjection.M12;
            this.FrustumPlanes[4].B = matProjection.M24 - matProjection.M22;
            this.FrustumPlanes[4].C = matProjection.M34 - matProjection.M32;
            this.FrustumPlanes[4].D = matProjection.M44 - matProjection.M42;
            this.FrustumPlanes[4].Normalize();
            this.FrustumPlanes[4].Normal = new BrumeVector(this.FrustumPlanes[4].A, this.FrustumPlanes[4].B, this.FrustumPlanes[4].C);
			
            this.FrustumPlanes[5].A = matProjection.M14 + matProjection.M12;
            this.FrustumPlanes[5].B = matProjection.M24 + matProjection.M22;
            this.FrustumPlanes[5].C = matProjection.M34 + matProjection.M32;
            this.FrustumPlanes[5].D = matProjection.M44 + matProjection.M42;
            this.FrustumPlanes[5].Normalize();
            this.FrustumPlanes[5].Normal = new BrumeVector(this.FrustumPlanes[5].A, this.FrustumPlanes[5].B, this.FrustumPlanes[5].C);

            if(this.ShowFrustum) {
                // The three debug objects are built only on the first call with ShowFrustum set;
                // each is moved into Internals after RemoveObject, as the camera itself is.
                if(this.frustum == null) {
                    this.cameraObj = new BrumeLightedObject(this.brume, this.name + " obj");
                    this.cameraObj.RenderStates.RenderOnTexture = false;

                    this.brume.RemoveObject(this.cameraObj);
                    this.brume.Internals.Add(this.cameraObj);
                    this.cameraObj.Mesh = this.brume.Meshes["camera"];
                    this.cameraObj.UseGlobalShader = false;


                    // resize the mesh in order to avoid that the frustum is too small for big distances...
                    BrumeCubeMeshTextured frustumMesh = (BrumeCubeMeshTextured)this.brume.Meshes["frustumMesh"];
                    // The vertex positions of the mesh stored under "frustumMesh" are doubled in
                    // place and written back to that same mesh object.
                    BrumeVertex_PosNormTex1[] vertices = (BrumeVertex_PosNormTex1[]) frustumMesh.GetVertexBuffer(typeof(BrumeVertex_PosNormTex1));
                    for(int j = 0; j < vertices.Length; j++) {
                        vertices[j].Position.X *= 2;
                        vertices[j].Position.Y *= 2;
                        vertices[j].Position.Z *= 2;
                    }
                    frustumMesh.SetVertexBuffer(vertices);

                    this.frustum = new BrumeLightedObject(this.brume, this.name + " frustum");
                    this.frustum.RenderStates.RenderOnTexture = false;

                    this.brume.RemoveObject(this.frustum);
                    this.brume.Internals.Add(this.frustum);
                    this.frustum.Mesh = frustumMesh;
                    this.frustum.RenderStates.Texture[0] = this.brume.Textures["frustum.jpg"];
                    this.frustum.RenderStates.Culling = BrumeRenderParams.CULLING_NO;

                    this.frustum.UseGlobalShader = false;
                    BrumeMaterial material = null;
                    // An existing material under this name is reused; otherwise a new one is built
                    // with these settings.
                    if(this.brume.Materials.ContainsKey("Fustum BrumeMaterial")) {
                        material = this.brume.Materials["Fustum BrumeMaterial"];
                    } else {
                        material = new BrumeMaterial(this.brume, "Fustum BrumeMaterial");
                        material.SetGlobalReflection(0, 0, 255);
                        material.SetEmittedLight(0, 0, 0);
                        material.SetSpecularReflection(128, 128, 128, 65.89f);
                        material.SetGlobalTransparency(229);
                    }
                    this.frustum.RenderStates.material = material;
                    this.frustum.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_TEXTUREALPHA;
                    // Depth writes are off so the translucent box does not hide objects drawn
                    // after it.
                    this.frustum.RenderStates.ZWriting = false;


                    this.bSphere = new BrumeLightedObject(this.brume, this.name + " frustumBoundingSphere");
                    this.bSphere.RenderStates.RenderOnTexture = false;

                    this.brume.RemoveObject(this.bSphere);
                    this.brume.Internals.Add(this.bSphere);
                    this.bSphere.Mesh = this.brume.Meshes["sphereMesh"];
                    this.bSphere.RenderStates.FillMode = BrumeRenderParams.FILL_WIREFRAME;
                    this.bSphere.UseGlobalShader = false;
                }
                // Clearing ForcedVisibility lets these objects follow normal visibility while
                // shown; the camera model is placed one Dir step behind the camera.
                this.cameraObj.ForcedVisibility = false;
                this.cameraObj.Orient(this.Dir, this.Up);
                this.cameraObj.Pos = this.Pos - this.Dir;

                this.frustum.ForcedVisibility = false;
                // The box takes the inverse view-projection directly as its world transformation,
                // the same matrix that placed the eight corners, and is flagged
                // AlreadyTransformed.
                this.frustum.AlreadyTransformed = true;
                this.frustum.WorldTransformation = matInverse;

                this.bSphere.ForcedVisibility = false;
                // The sphere mesh is sized to the computed radius and placed at the computed
                // centre.
                this.bSphere.Size = radius;
                this.bSphere.Pos = center;
            } else {
                // With ShowFrustum off, existing debug objects are forced invisible; checking
                // cameraObj is enough because all three are created together.
                if(this.cameraObj != null) {
                    this.cameraObj.ForcedVisibility = true;
                    this.cameraObj.ForcedVisibilityState = false;
                    this.frustum.ForcedVisibility = true;
                    this.frustum.ForcedVisibilityState = false;

                    this.bSphere.ForcedVisibility = true;
                    this.bSphere.ForcedVisibilityState = false;
                }
            }
        }

        public void ComputeProjection() {
            // Aspect is width over height, so 800 by 600 gives about 1.333.
            float fAspect = (float)this.brume.BrumeWidth / (float)this.brume.BrumeHeight;

            // Left-handed perspective with a 45-degree vertical field of view; change near and far
            // through ChangeNearFarDistances so that the projection is rebuilt.
            this.ProjectionMatrix = BrumeMatrix.PerspectiveFovLH(0.7853982f, fAspect, this.nearDistance, this.farDistance);
        }

        public void ChangeNearFarDistances(float nearD, float farD) {
            // Near is clamped to at least 0.02, so 0 becomes 0.02; far is used as given.
            if(nearD < 0.02f) {
                nearD = 0.02f;
            }
            this.nearDistance = nearD;
            this.farDistance = farD;

            this.ComputeProjection();
        }

        public BrumeRay GetRayFromMouse() {
            // Uses the engine's current window mouse coordinates.
            return this.GetRayFromMouse((float)this.brume.WindowMouseX, (float)this.brume.WindowMouseY);
        }

        /// <summary>
        /// Builds a world-space picking ray that starts at the camera position and points through
        /// the given pixel.
        /// </summary>
        public BrumeRay GetRayFromMouse(float x, float y) {
            BrumeRay ray = new BrumeRay();
            ray.Pos = this.Pos;

            BrumeVector pp = new BrumeVector();
            // Pixel x maps linearly onto -1..1; x 200 on an 800-wide control gives -1 + 0.25 * 2 =
            // -0.5. Positions at or past the edges clamp to -1 or 1.
            if(x <= 0)
                pp.X = -1;
            else if(x >= this.brume.ControlToRender.ClientSize.Width)
                pp.X = 1;
            else
                pp.X = -1.0f + (x / this.brume.ControlToRender.ClientSize.Width) * 2.0f;

            // Y is flipped because pixel rows grow downward while clip y grows upward, so the top
            // row gives 1 and the bottom row -1.
            if(y <= 0)
                pp.Y = 1;
            else if(y >= this.brume.ControlToRender.ClientSize.Height)
                pp.Y = -1;
            else
                pp.Y = 1.0f - (y / this.brume.ControlToRender.ClientSize.Height) * 2.0f;
            // Z of 1 picks the point on the same z = 1 face of the clip box that the frustum
            // corners use.
            pp.Z = 1;

            // Unprojecting through the inverse view-projection gives a world point; subtracting
            // the camera position and normalizing gives the direction. The result relies on
            // ViewMatrix from the latest Render or ComputeReflection.
            BrumeMatrix mi = ViewMatrix * this.ProjectionMatrix;
            mi.Invert();
            pp = BrumeVector.Transform(pp, mi);
            pp = pp - ray.Pos;
            pp.Normalize();
            ray.Dir = pp;

            return ray;
        }

        /// <summary>
        /// After the base restores the stored state, Move runs with zero elapsed time so that its
        /// updates apply without advancing time.
        /// </summary>
        public override void MoveToLastTransformation() {
            base.MoveToLastTransformation();
            Move(0.0f);
        }

        public override void MoveToLastPosition() {
            base.MoveToLastPosition();
            Move(0.0f);
        }
    }
}
