namespace ModelView
{
    /// <summary>
    /// Board.cs imports this namespace, which holds none of the game's types; this class keeps the
    /// namespace declared so the import compiles.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
