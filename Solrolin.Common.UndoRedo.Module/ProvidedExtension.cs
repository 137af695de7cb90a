/*
 * Holds the key under which the module registers its shared undo/redo handler.
 */
namespace Solrolin.Common.UndoRedo.Module
{
    internal static class ProvidedExtension
    {
        #region UndoRedo

        internal static class UndoRedo
        {
            public static string DefaultUndoRedoHandler = "UndoRedo.DefaultUndoRedoHandler";
        }

        #endregion UndoRedo
    }
}
