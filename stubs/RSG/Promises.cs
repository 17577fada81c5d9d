// Stand-in for the RSG promise library's namespace RSG.Promises, which the game only imports.
namespace RSG.Promises
{
    internal static class NamespaceHolder { }
}
