// Stand-in for the IxvorioGameModules library: the files only import its namespace.
namespace IxvorioGameModules {
	public static class IxvorioGameModulesNamespace {
	}
}
