// Stand-in for Managed DirectX 9 (DirectSound). The project only imports the namespace (Brume3D.cs)
// and calls nothing in it; this type is here so the namespace exists in the assembly.
namespace Microsoft.DirectX.DirectSound
{
	internal static class NamespaceMarker
	{
	}
}
