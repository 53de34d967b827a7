/*
 * Abstract base for meshes that provides lifecycle hooks and billboard geometry helpers.
 * FirstInit, Init, Render, Destroy and LastDestroy each invoke their subscriber list, if it has
 * any handlers, and pass the mesh itself. The buffer and count virtuals return empty defaults
 * until a subclass overrides them. ComputeScreenQuad builds the four corners of a camera-facing
 * strip between two points using TransformPoint3x3, ComputeConstantScale and ComputePoint.
 */
using System;
using System.Collections.Generic;
using Brume;
using System.Windows.Forms;

namespace Brume
{
	public abstract class BrumeMesh
	{
		/// <summary>
		/// Nothing in this class sets these flags; they are left for subclasses or callers to
		/// maintain.
		/// </summary>
		public bool firstInitDone = false;
		public bool initDone=false;
		public Brume brume;
		public string name;
		private BrumeMeshSimpleDelegate firstInitEvent;
		private BrumeMeshSimpleDelegate initEvent;
		private BrumeMeshSimpleDelegate renderEvent;
		private BrumeMeshSimpleDelegate destroyEvent;
		private BrumeMeshSimpleDelegate lastDestroyEvent;
		
		/// <summary>
		/// Reads false and ignores any assigned value unless a subclass overrides it; IbDynamic
		/// behaves the same way.
		/// </summary>
		public virtual bool VbDynamic{
			get{return false;}
			set{}
		}
		public virtual bool IbDynamic{
			get{return false;}
			set{}
		}
		
		/// <summary>
		/// Starts at -1, the same value that ResetPreviousMaterial restores.
		/// </summary>
		protected int previousMaterial=-1;
		
		public void ResetPreviousMaterial(){
			previousMaterial=-1;
		}
		
		public BrumeMesh(Brume brume, string name){
			this.brume = brume;
			this.name = name;
		}
		
		public event BrumeMeshSimpleDelegate FirstInitEvent
			{
				add{
					// Delegate.Combine on a null list returns the new handler. Delegate.Remove
					// returns null once the last handler is gone, which is why each trigger method
					// checks for null before invoking.
					firstInitEvent = (BrumeMeshSimpleDelegate) Delegate.Combine(firstInitEvent,value);
				}
				remove{
					firstInitEvent = (BrumeMeshSimpleDelegate) Delegate.Remove(firstInitEvent,value);
				}
			}
		
		public virtual void FirstInit(){
			if(firstInitEvent!=null){
				firstInitEvent(this);
			}
		}
		
		public event BrumeMeshSimpleDelegate InitEvent
			{
				add{
					initEvent = (BrumeMeshSimpleDelegate) Delegate.Combine(initEvent,value);
				}
				remove{
					initEvent = (BrumeMeshSimpleDelegate) Delegate.Remove(initEvent,value);
				}
			}
		
		public virtual void Init(){
			if(initEvent!=null){
				initEvent(this);
			}
		}
		
		public event BrumeMeshSimpleDelegate RenderEvent
			{
				add{
					renderEvent = (BrumeMeshSimpleDelegate) Delegate.Combine(renderEvent,value);
				}
				remove{
					renderEvent = (BrumeMeshSimpleDelegate) Delegate.Remove(renderEvent,value);
				}
			}
		
		public virtual void Render(){
			if(renderEvent!=null){
				renderEvent(this);
			}
		}
		
		public event BrumeMeshSimpleDelegate DestroyEvent
			{
				add{
					destroyEvent = (BrumeMeshSimpleDelegate) Delegate.Combine(destroyEvent,value);
				}
				remove{
					destroyEvent = (BrumeMeshSimpleDelegate) Delegate.Remove(destroyEvent,value);
				}
			}
		
		public virtual void Destroy(){
			if(destroyEvent!=null){
				destroyEvent(this);
			}
		}

		public event BrumeMeshSimpleDelegate LastDestroyEvent
			{
				add{
					lastDestroyEvent = (BrumeMeshSimpleDelegate) Delegate.Combine(lastDestroyEvent,value);
				}
				remove{
					lastDestroyEvent = (BrumeMeshSimpleDelegate) Delegate.Remove(lastDestroyEvent,value);
				}
			}
		
		public virtual void LastDestroy(){
			if(lastDestroyEvent!=null){
				lastDestroyEvent(this);
			}
		}
		
		
		/// <summary>
		/// Multiplies the row vector by only the upper 3x3 block, so any translation in rot is
		/// ignored; this turns a direction, not a position, into view space.
		/// </summary>
		public void TransformPoint3x3( ref BrumeVector dest, BrumeVector source, BrumeMatrix rot)
		{
		    dest.X = source.X*rot.M11+source.Y*rot.M21+source.Z*rot.M31;
		    dest.Y = source.X*rot.M12+source.Y*rot.M22+source.Z*rot.M32;
		    dest.Z = source.X*rot.M13+source.Y*rot.M23+source.Z*rot.M33;
		}
		
		//calculate an estimate for how much to scale a sprite that has a constant world-space size, under perspective projection
		public float ComputeConstantScale(BrumeVector pos,BrumeMatrix view, BrumeMatrix proj, float width)
		{
		    // Moves pos into view space, shifts a copy one unit along view X, then projects both
		    // with the perspective divide. x1 and x2 are the resulting projected X values.
		    BrumeVector v1=BrumeVector.Transform(pos,view);
		    BrumeVector v2 = v1;
		    v2.X+=1;
		
		    float a= 1/(v1.X*proj.M14+v1.Y*proj.M24+v1.Z*proj.M34+proj.M44);
		    float x1=(v1.X*proj.M11+v1.Y*proj.M21+v1.Z*proj.M31+proj.M41)*a;
		
		    float b= 1/(v2.X*proj.M14+v2.Y*proj.M24+v2.Z*proj.M34+proj.M44);
		    float x2=(v2.X*proj.M11+v2.Y*proj.M21+v2.Z*proj.M31+proj.M41)*b;
		
		    // For example, if the one-unit step spans 0.05 in projected X, dx is 20, and with
		    // width 800 the scale is 0.025.
		    float dx = 1/(x2-x1);  //pixel to unit space
		    return dx/width;       //scale depends on sprite width
		}

		//compute a point on themodel space representaion of the quad used to display billboards given scaling/orientation values
		public void ComputePoint( ref BrumeVector dest, float x, float y, BrumeMatrix rot, BrumeVector trans)
		{
		    // With the inverse view matrix, rows 1 and 2 are the camera's right and up axes in
		    // world space, so x and y offset trans within the screen plane.
		    dest.X=trans.X+x*rot.M11+y*rot.M21;
		    dest.Y=trans.Y+x*rot.M12+y*rot.M22;
		    dest.Z=trans.Z+x*rot.M13+y*rot.M23;
		}
		
		//generate the vertex data for an cylindrically oriented axial billboard
		public void ComputeScreenQuad( BrumeMatrix inverseview, BrumeMatrix view, BrumeMatrix proj, ref BrumeVector[] verts, ref float[] uvs, BrumeVector p0, BrumeVector p1, float size, bool constantsize)
		{
		    //first calculate screen-space basis vectors for the cylinder to face
			BrumeVector dp = new BrumeVector(); TransformPoint3x3(ref dp,p1-p0,view);
		    // s0 and s1 are the half-widths at p0 and p1; in constant-size mode, each end is
		    // scaled by its own depth.
		    float s0=size,s1=size;
		    if(constantsize){ s0*=ComputeConstantScale(p0,view,proj,brume.BrumeWidth); s1*=ComputeConstantScale(p1,view,proj,brume.BrumeWidth); }
		
		    // The resulting offset is perpendicular to the segment's on-screen direction. For a
		    // segment pointing straight up the view, ang0 is pi, so verts[0] lies at p0 minus s0
		    // along the camera's right axis and verts[1] at p0 plus s0.
		    float ang0=(float)Math.Atan2(-dp.X,-dp.Y);
		    float x0=s0*(float)Math.Cos(ang0), y0=s0*(float)Math.Sin(ang0);
		    ComputePoint( ref verts[0], x0, -y0, inverseview, p0);
		    ComputePoint( ref verts[1], -x0, y0, inverseview, p0);
		
		    // This produces the same perpendicular at p1, so verts[2] falls on the same side as
		    // verts[0] and verts[3] on the same side as verts[1]. verts must hold at least four
		    // elements.
		    float ang1=(float)Math.Atan2(dp.X,dp.Y);
		    float x1=-s1*(float)Math.Cos(ang1), y1=s1*(float)Math.Sin(ang1);
		    ComputePoint( ref verts[2], x1, y1, inverseview, p1);
		    ComputePoint( ref verts[3], -x1, -y1, inverseview, p1);
		
		    // UVs are written only when the array holds exactly four pairs; otherwise it is left
		    // unchanged. The pairs follow the vertex order 0 to 3.
		    if(uvs.Length==8){
		        //uv-coordinates for a northeast-facing mesh
		        uvs[0]=0.0f; uvs[1]=1.0f;
		        uvs[2]=0.0f; uvs[3]=0.0f;
		        uvs[4]=1.0f; uvs[5]=1.0f;
		        uvs[6]=1.0f; uvs[7]=0.0f;
		    }
		}
		
		#region VIRTUAL FUNCTIONS
		/// <summary>
		/// These defaults report zero counts and null buffers, and the setters do nothing, until a
		/// subclass overrides them.
		/// </summary>
		public virtual int GetNumFaces(){
				return 0;
		}

		public virtual int GetNumVertices(){
				return 0;
		}

		public virtual int GetNumIndexes(){
				return 0;
		}

		public virtual Array GetVertexBuffer(Type vertexType){
				return null;
		}

		public virtual void SetVertexBuffer(Array vertices){}

		public virtual Array GetIndexBuffer(){
				return null;
		}

		public virtual void SetIndexBuffer(Array indexes){}
		
		public virtual void UpdateAlphas(){
		}
		#endregion
	}
		
}
