// Stand-in for the Gif2Textures asset: the files only import its namespace.
namespace Gif2Textures {
	public static class Gif2TexturesNamespace {
	}
}
