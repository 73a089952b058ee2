// Stand-in for the Parse SDK: the game only says `using Parse;`, so the namespace is all there is.
namespace Parse {
    internal static class ParseNamespace { }
}
