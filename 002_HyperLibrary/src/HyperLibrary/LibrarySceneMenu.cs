/*
 * Scene menu for a HyperLibraryScene that only passes the scene to CommonSceneMenu and adds no
 * behaviour.
 */
using HyperBook.Common;


namespace HyperLibrary
{
    public class LibrarySceneMenu : CommonSceneMenu
    {
        private const string Name = nameof(LibrarySceneMenu);
        private const string c_export = "FlatExport";
        public LibrarySceneMenu(HyperLibraryScene parHyperScene) : base(parHyperScene) { }
    }
}
