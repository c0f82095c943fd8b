/*
 * Builds menu markup (toolbars, menu tabs, tree views and context menus) from SectorMenu entries
 * and caches it by menu name in ndToolBar. A public Get method calls GetMenu, which returns cached
 * markup when present. Otherwise GetMenu finds the named menu option and its sub-options, builds
 * markup with the Load method for the requested type and caches it. The caller then hands the
 * markup to ndRender to be parsed or made into a grid. Items below the first level recurse through
 * GetMenuOptions by atId, so nesting follows the menu hierarchy. Each step catches its own
 * exceptions, reports them through GearViewCore.ShowException, and returns null or false.
 */
using System;
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Exception;
using SOLLALIX.Platform_2D;
using SOLLALIX.View_Control;
using SOLLALIX.View_Core;

namespace SOLLALIX.View_AppXml
{
    public class RackMenu : SectorMenu // idThemeMenu
    { 
        private const string Name = "RackMenu"; 
        /// <summary>
        /// Returns only markup already built and cached, and never builds any.
        /// </summary>
        public RawMarkup this[string key] { get { return XamlMenu(key); } }
        
        /// <summary>
        /// The root is cast with as, so a root that is not a LandApplication gives null, and
        /// ndRender then throws.
        /// </summary>
        private LandApplication             ndHyperApp   { get { return ndRoot as LandApplication; } }
        protected DiceRender                ndRender     { get { return ndHyperApp.ndRender; } }
        /// <summary>
        /// Cache of built menu markup keyed by menu name, created in the constructor and released
        /// in Close.
        /// </summary>
        protected RawKeyValue               ndToolBar    { get; private set; }
       
        #region "public"

        /// <summary>
        /// Looks up a sub-menu by the row's "id" value, adding a new entry when none exists and
        /// updating the existing one otherwise. ndToolBar is not touched, so markup already cached
        /// for a menu stays as built.
        /// </summary>
        public bool ApplyChanges(RawRow parRow)
        {
            bool retValue = false;
            try
            {
                SectorMenu scSubMenu = base[parRow.ValueStr("id")];
                if (scSubMenu == null) { Add(parRow); }
                else
                {
                    scSubMenu.Update(parRow);
                }
                retValue = true;
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "ApplyChanges"); }
            return retValue;
        }

        /// <summary>
        /// The built context-menu markup is parsed into an element by ndRender. The result is null
        /// when no menu has that name.
        /// </summary>
        public RawElement GetContextMenu(string parContextMenu)
        {
            RawElement retValue = null;
            try
            {
                RawMarkup rawMark = GetMenu(parContextMenu, "contextmenu");
                if (rawMark != null) { retValue =  ndRender.Parse(rawMark); }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "GetContextMenu"); }
            return retValue;
        }

        /// <summary>
        /// The built toolbar markup is turned into a grid panel by ndRender.CreateGrid.
        /// </summary>
        public RawPanel GetToolBar(string parToolBar)
        {
            RawPanel retValue = null;
            try
            {
                RawMarkup rawMark = GetMenu(parToolBar, "toolbar");
                if (rawMark != null) { retValue = ndRender.CreateGrid(rawMark as XamlGrid); }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "GetToolBar"); }
            return retValue;
        }

        /// <summary>
        /// These two return the markup without rendering it.
        /// </summary>
        public XamlGrid XamlMenuTab(string parName) { return GetMenu(parName, "menutab") as XamlGrid; }
        public XamlGrid XamlMenuTree(string parName) { return GetMenu(parName, "treeview") as XamlGrid; }
               
        /// <summary>
        /// The built tree markup is turned into a grid by ndRender.CreateGrid, or null when no menu
        /// has that name.
        /// </summary>
        public RawGrid GetMenuTree(string parMenuTree)
        {
            RawGrid retValue = null;
            try
            {
                XamlGrid rawGrid = XamlMenuTree(parMenuTree);
                if (rawGrid != null) { retValue = ndRender.CreateGrid(rawGrid); }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "GetMenuTree"); }
            return retValue;
        }

        #endregion
                
        #region "private"

        private RawMarkup XamlMenu(string parKey) { return ndToolBar.ValueAs<RawMarkup>(parKey); }
        private RawMarkup GetMenu(string parName, string parType)
        {
            RawMarkup rawMark ; 
            try
            {
                // The cache key is the name alone, so a name already built for one type returns
                // that markup whatever parType now asks for.
                rawMark = XamlMenu(parName);
                if (rawMark != null) { return rawMark; }
                SectorMenu scMenu = GetMenuOption(parName);
                // No menu option with this name gives null, and nothing is cached.
                if (scMenu == null) { return null; }
                SectorMenu[] scSubMenu = GetMenuOptions(scMenu.atId);
                // An unrecognized parType leaves rawMark null.
                switch (parType)
                {
                    case "toolbar" : rawMark   = LoadToolBar(scMenu, scSubMenu); break;
                    case "menutab" : rawMark   = LoadMenuTab(scMenu, scSubMenu); break;
                    case "treeview": rawMark   = LoadMenuTree(scMenu, scSubMenu); break;
                    case "contextmenu" : rawMark = LoadContextMenu(scMenu, scSubMenu); break;
                }
                // Stores the result under the name so that later calls skip the build.
                ndToolBar.Add(parName, rawMark);
            }
            catch (Exception err) { rawMark = null; GearViewCore.ShowException(err, Name, "GetMenu"); }
            return rawMark;
        }

        private XamlGrid LoadMenuTab(SectorMenu parRoot, SectorMenu[] parMenu)
        {
            XamlGrid rawGrid;
            try
            {
                // The container grid is named after the root with "_Container" appended; for a
                // root named "Main" it is "Main_Container". A vertical stack named after the root
                // sits in cell (0,0). Each enabled option becomes an image cell through
                // CreateMenuTabItem.
                rawGrid = ndRender.SetGrid(parRoot.atName + "_Container");
                rawGrid.Init(1, 2, false, true);
                rawGrid.GridCell(0, 0);
                rawGrid.Background("Transparent", "0");
                XamlStack rawMenu = rawGrid.XamlAdd<XamlStack>("", sollalix_MarkupTag.StackPanel, parRoot.atName);
                rawMenu.atStyle = "pnl_black_50";
                rawMenu.SetValue("Orientation", "Vertical");
                rawMenu.GridCell(0, 0);

                foreach (SectorMenu scMenu in parMenu)
                {
                    if (scMenu.atEnabled) { CreateMenuTabItem(rawMenu, scMenu); }
                }
            }
            catch (Exception err) { rawGrid = null; GearViewCore.ShowException(err, Name, "LoadMenuTab"); }
            return rawGrid;
        }

        private RawMarkup CreateMenuTabItem(RawMarkup parParent, SectorMenu parMenu)
        {
            XamlGrid rawGrid;
            try
            {
                // A one-cell grid named after the option holds its image and tooltip. Unlike
                // MenuItemImage, the image path is used as given, without GearPath resolution or
                // an existence check.
                rawGrid = parParent.XamlAdd<XamlGrid>("", sollalix_MarkupTag.Grid, parMenu.atName);

                rawGrid.Init(1, 1);
                XamlImage image = rawGrid.XamlAdd<XamlImage>("", sollalix_MarkupTag.Image, "");
                image.atStyle = "hover_6_44";
                image.atSource = parMenu.atImage;
                image.atToolTip = parMenu.atTooltip;
                image.GridCell(0, 0);
            }
            catch (Exception err) { rawGrid = null; GearViewCore.ShowException(err, Name, "CreateMenuTabItem"); }
            return rawGrid;
        }

        private XamlGrid LoadMenuTree(SectorMenu parRoot, SectorMenu[] parMenu)
        {
            XamlGrid rawGrid;
            try
            {
                // Uses the same container layout as LoadMenuTab, but holds a top-aligned TreeView
                // with the root's params applied. Each enabled option becomes a tree item.
                rawGrid = ndRender.SetGrid(parRoot.atName + "_Container");
                rawGrid.Init(1, 2, false, true);
                rawGrid.GridCell(0, 0);
                rawGrid.Background("Transparent", "0");
                    
                RawMarkup rawMenu = rawGrid.MarkupAdd("", "TreeView", parRoot.atName);
                rawMenu.GridCell(0, 0);
                rawMenu.SetValue("VerticalAlignment", "Top");
                rawMenu.KeyValueList(parRoot.atParams);
                foreach (SectorMenu scMenu in parMenu)
                {
                    if (scMenu.atEnabled) { CreateTreeItem(rawMenu, scMenu); }
                }
            }
            catch (Exception err) { rawGrid = null; GearViewCore.ShowException(err, Name, "LoadToolBar"); }
            return rawGrid;
        }

        
        private XamlGrid LoadToolBar(SectorMenu parRoot, SectorMenu[] parMenu)
        {
            int nxColumn = -1; string tpMenu; XamlGrid rawGrid;
            try
            {
                // The toolbar grid is named after the root and placed at row atPosition. It gets
                // one column per option, disabled ones included, because the width comes from
                // parMenu.Length.
                rawGrid = ndRender.SetGrid(parRoot.atName);
                
                rawGrid.Init(1, parMenu.Length, false, true);
                rawGrid.atStyle = "pnl_gray_75";
                rawGrid.GridCell(parRoot.atPosition, 0);
                rawGrid.KeyValueList(parRoot.atParams);

                // Columns go only to enabled options, counting up from 0 through ++nxColumn.
                // Example: with options A enabled, B disabled and C enabled, the grid has 3
                // columns, A sits in column 0, C in column 1, and column 2 stays empty.
                foreach (SectorMenu scMenu in parMenu)
                {
                    if (scMenu.atEnabled)
                    {
                        SectorMenu[] scSubMenu = GetMenuOptions(scMenu.atId);
                        // An option with sub-options becomes a ComboBox. Failing that, one with
                        // content text becomes raw content, and any other becomes an image.
                        if (scSubMenu.Length != 0) { tpMenu = "ComboBox"; }
                        else if (scMenu.atContent.Length > 0) { tpMenu = "Content"; }
                        else { tpMenu = "Image"; }
                        
                        switch (tpMenu)
                        {
                            case "ComboBox":
                                XamlComboBox cbxMenu = rawGrid.XamlAdd<XamlComboBox>(scMenu.atName, sollalix_MarkupTag.ComboBox, scMenu.atName);
                                cbxMenu.GridCell(0, ++nxColumn);
                                cbxMenu.atMargin = scMenu.atMargin;
                                // Each params piece must read "key:value". A piece without ':'
                                // makes tpKy[1] throw, and the catch then turns the whole toolbar
                                // into null.
                                string[] tpParams = scMenu.atParams.SyntaxSplit(true);
                                for (int nx = 0; nx < tpParams.Length; nx++)
                                {
                                    string[] tpKy = tpParams[nx].Split(':');
                                    cbxMenu.SetValue(tpKy[0], tpKy[1]);
                                }
                                MenuComboImage(cbxMenu, scSubMenu);
                                continue;
                            case "Content":
                                // The content text is inserted as an XmlContent node in the next
                                // column.
                                RawMarkup tpContent = rawGrid.NodeCreate<RawMarkup>(scMenu.atContent, sollalix_NodeType.XmlContent);
                                rawGrid.Add(0, ++nxColumn, tpContent);
                                break;
                            default: 
                                // When MenuItemImage returns null, the null-conditional call skips
                                // its arguments too, so ++nxColumn does not run and the option
                                // takes no column.
                                MenuItemImage(rawGrid, scMenu, "hover_6_44")?.GridCell(0, ++nxColumn);
                                break;
                        }
                    }
                }
            }
            catch (Exception err) { rawGrid = null; GearViewCore.ShowException(err, Name, "LoadToolBar"); }
            return rawGrid;
        }

        private XamlGrid LoadContextMenu(SectorMenu parRoot, SectorMenu[] parMenu)
        {
            XamlGrid rawGrid;
            try
            {
                // An unnamed grid carries the menu through its Grid.ContextMenu property element,
                // which holds a ContextMenu named after the root. Each enabled option becomes a
                // MenuItem.
                rawGrid = ndRender.SetGrid("");

                RawMarkup rawMenu = rawGrid.MarkupAdd("", "Grid.ContextMenu", "");
                rawMenu = rawMenu.MarkupAdd("", "ContextMenu", parRoot.atName);
                foreach (SectorMenu scMenu in parMenu) { if (scMenu.atEnabled) { CreateMenuItem(rawMenu, scMenu); } }
            }
            catch (Exception err) { rawGrid = null; GearViewCore.ShowException(err, Name, "LoadContextMenu"); }
            return rawGrid;
        }

        private RawMarkup CreateMenuItem(RawMarkup parParent, SectorMenu parMenu)
        {
            RawMarkup retValue = null;
            try
            {
                retValue = parParent.MarkupAdd("", "MenuItem", parMenu.atName);
                // The tooltip serves as Header only when the option has no content. Otherwise the
                // content goes in a MenuItem.Header child further down.
                if (parMenu.atContent.Length == 0) { retValue.SetValue("Header", parMenu.atTooltip); }
                retValue.KeyValueList(parMenu.atParams);
                
                if (!string.IsNullOrWhiteSpace(parMenu.atImage)) { MenuItemImage(retValue, parMenu, "img_20_hover"); }
                if (parMenu.atContent.Length > 0) { retValue.MarkupAdd("", "MenuItem.Header", "").atXmlContent = parMenu.atContent; }
                
                // Recurses into the option's own enabled sub-options, so submenus nest to any
                // depth the menu data has.
                foreach (SectorMenu scMenu in GetMenuOptions(parMenu.atId)) { if (scMenu.atEnabled) { CreateMenuItem(retValue, scMenu); } }
            }
            catch (Exception err) { retValue = null; GearViewCore.ShowException(err, Name, "CreateMenuItem"); }
            return retValue;
        }

        private RawMarkup CreateTreeItem(RawMarkup parParent, SectorMenu parMenu)
        {
            RawMarkup retValue = null;
            try
            {
                // Each tree item carries the option's tooltip and has an image in its header.
                // Enabled sub-options recurse as child tree items.
                retValue = parParent.MarkupAdd("", "TreeViewItem", "");
                retValue.atToolTip = parMenu.atTooltip;
                RawMarkup rawMenu = retValue.MarkupAdd("", "TreeViewItem.Header", "");
                MenuItemImage(rawMenu, parMenu, "hover_6_44");
                foreach (SectorMenu scMenu in GetMenuOptions(parMenu.atId)) { if (scMenu.atEnabled) { CreateTreeItem(retValue, scMenu); } }
            }
            catch (Exception err) { retValue = null; GearViewCore.ShowException(err, Name, "CreateTreeItem"); }
            return retValue;
        }

        private bool MenuComboImage(XamlComboBox parComboBox, SectorMenu[] arMenu)
        {
            bool retValue = false;
            try
            {
                RawMarkup markUp;
                // Every sub-option becomes a combo entry with its image, without the atEnabled
                // check used elsewhere.
                foreach (SectorMenu scMenu in arMenu)
                {
                    markUp = parComboBox.ComboAdd(scMenu.atName);
                    MenuItemImage(markUp, scMenu, "hover_6_44");
                }
                retValue = true;
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "MenuComboImage");   }
            return retValue;         
        }

        private XamlImage MenuItemImage(RawMarkup parMenu, SectorMenu parScMenu, string parStyle)
        {
            string tpSource; XamlImage image;
            try
            {
                // An option without an image adds nothing and returns null. A path that
                // GearPath.FullPath resolves to a missing file throws Error_Object_Found, which is
                // reported, and the method returns null.
                if (parScMenu.atImage.Length == 0) { return null; }
                tpSource = GearPath.FullPath(parScMenu.atImage);
                if (!GearPath.FileExists(tpSource)) { throw new Error_Object_Found("File", tpSource); }
                image = parMenu.XamlAdd<XamlImage>(parScMenu.atName,
                                                  sollalix_MarkupTag.Image,
                                                  parScMenu.atName);
                image.atStyle = parStyle;
                image.atSource = tpSource;
                image.KeyValueList(parScMenu.atParams);
                // Margin and tooltip are set only when non-empty, so style values stay in force
                // otherwise.
                if (parScMenu.atMargin.Length > 0) { image.atMargin = parScMenu.atMargin; }
                if (parScMenu.atTooltip.Length > 0) { image.atToolTip = parScMenu.atTooltip; }
            }
            catch (Exception err) { image = null; GearViewCore.ShowException(err, Name, "MenuItemImage"); }
            return image;
        }
        #endregion    

        public RackMenu(RawXml parXml) : base(parXml)
        {
            ndToolBar = new RawKeyValue();
        }

        public override void Close()
        {
            // Releases the cache before the base class closes.
            ndToolBar?.Close(); ndToolBar = null;
            base.Close();
        }
    }
}
