namespace Brume
{
	/// <summary>
	/// The four bones a skinned vertex follows (see SkinInfo).
	/// </summary>
	public struct VertexBonesIndices
	{
		public byte bone1;
		public byte bone2;
		public byte bone3;
		public byte bone4;
	}
}
