// Stand-in for Managed DirectX 9 (D3DX mesh): the frame hierarchy Mesh.LoadHierarchyFromFile
// builds through an AllocateHierarchy, and what it hands to CreateMeshContainer.
namespace Microsoft.DirectX.Direct3D
{
	public class Frame
	{
		public string Name { get; set; }
		public Matrix TransformationMatrix { get; set; }
		public MeshContainer MeshContainer { get; set; }
		public Frame FrameSibling { get; set; }
		public Frame FrameFirstChild { get; set; }
	}

	public class MeshContainer
	{
		public string Name { get; set; }
		public MeshContainer NextContainer { get; set; }
		public SkinInformation SkinInformation { get; set; }
	}

	/// <summary>Called by the loader for each frame and each mesh, in file order.</summary>
	public abstract class AllocateHierarchy
	{
		public abstract Frame CreateFrame(string name);
		public abstract MeshContainer CreateMeshContainer(string name, MeshData meshData, ExtendedMaterial[] materials, EffectInstance[] effectInstances, GraphicsStream adjacency, SkinInformation skinInfo);
	}

	public struct AnimationRootFrame
	{
		public Frame FrameHierarchy;
		/// <summary>Null when the file has no AnimationSet.</summary>
		public AnimationController AnimationController;
	}

	public struct MeshData
	{
		public Mesh Mesh;
	}

	public struct ExtendedMaterial
	{
		public Material Material3D;
		/// <summary>As written in the file; null when the material has no TextureFilename.</summary>
		public string TextureFilename;
	}

	/// <summary>One per material; text .x materials name no effect.</summary>
	public struct EffectInstance
	{
	}
}
