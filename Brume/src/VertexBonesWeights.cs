namespace Brume
{
	/// <summary>
	/// The weights of the four bones a skinned vertex follows (see SkinInfo).
	/// </summary>
	public struct VertexBonesWeights
	{
		public float bone1;
		public float bone2;
		public float bone3;
		public float bone4;
	}
}
