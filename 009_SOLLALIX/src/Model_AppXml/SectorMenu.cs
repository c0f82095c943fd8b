/*
 * Models a menu node whose NodeMenu children are themselves menu nodes, indexed by their id
 * attribute in scMenu when the object is built. The children form a flat list linked by ParentId.
 * GetMenuOptions(name) finds the first child with that Name and returns the children whose
 * ParentId equals that child's id. The indexers, GetMenuOption and GetMenuById look children up by
 * position, key or name. Close releases the index before the base node.
 */
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using System;

namespace SOLLALIX.Model_AppXml
{
    /// <summary>
    /// Class SectorMenu holds xml attributes of one node Resultset.
    /// </summary>
    public class SectorMenu : RawXml
    {
        #region Constant
        private const string Name = "SectorMenu";

        // New definition
        private const string c_name = "Name";
        private const string c_enabled = "Enabled";
        public const string c_tooltip = "ToolTip";
        private const string c_margin = "Margin";
        private const string c_image = "Image";
        private const string c_params = "Params";
        private const string c_position = "Position";
        private const string c_pluginname = "PluginName";
        /// <summary>
        /// Key attribute of scMenu, so string lookups such as GetMenuById use the id text.
        /// </summary>
        protected const string c_id = "id";
        /// <summary>
        /// Links a child option to the id of the menu entry it sits under.
        /// </summary>
        public const string c_parentid = "ParentId";
        private const string c_node = "NodeMenu";
        public const string c_sector = "SectorMenu";
        #endregion Constant

        #region Members
        /// <summary>
        /// Children indexed by id; built in the constructor and set to null in Close.
        /// </summary>
        private SectorNode scMenu;
        #endregion Members

        #region Properties
        /// <summary>
        /// Gets indexed Menu Node
        /// </summary>
        public SectorMenu this[int index] => scMenu.ValueAs<SectorMenu>(index);
        /// <summary>
        /// Gets indexed Menu Node
        /// </summary>
        public SectorMenu this[string key] => scMenu.ValueAs<SectorMenu>(key);
        #endregion Properties

        #region Attributes
        /// <summary>
        /// Gets value for Node Menu
        /// </summary>
        public int atId
        {
            get => ValueInt(c_id);
            set => SetValue(c_id, value);
        }
        /// <summary>
        /// Gets value for Node Menu
        /// </summary>
        public bool atEnabled
        {
            get => ValueBool(c_enabled);
            set => SetValue(c_enabled, value);
        }
        /// <summary>
        /// Gets or sets value for "Name".
        /// </summary>
        public string atName
        {
            get => ValueStr(c_name);
            set => SetValue(c_name, value);
        }
        public string atTooltip
        {
            get => ValueStr(c_tooltip);
            set => SetValue(c_tooltip, value);
        }
        public string atMargin
        {
            get => ValueStr(c_margin);
            set => SetValue(c_margin, value);
        }
        public string atImage
        {
            get => ValueStr(c_image);
            set => SetValue(c_image, value);
        }
        public string atParams
        {
            get => ValueStr(c_params);
            set => SetValue(c_params, value);
        }
        public int atPosition
        {
            get => ValueInt(c_position);
            set => SetValue(c_position, value);
        }
        public string atPluginName
        {
            get => ValueStr(c_pluginname);
            set => SetValue(c_pluginname, value);
        }
        #endregion Attributes

        #region Methods
        public SectorMenu[] ArrayNode() => scMenu.ArrayOf<SectorMenu>();
        public SectorMenu[] ArrayNode(string[] parKey) => scMenu.ArrayOf<SectorMenu>(parKey);
        /// <summary>
        /// Adds a NodeMenu child filled from the given key values and returns it as a SectorMenu.
        /// </summary>
        public SectorMenu Add(IKeyValue parKeyValue) => this.NodeAdd<SectorMenu>(c_node, parKeyValue);
        public SectorMenu[] GetMenuOptions(string parName)
        {
            SectorMenu[] larOptions;

            try
            {
                // ArrayKey gives the keys of the children whose Name matches; only the first is
                // used when several share a name.
                string[] larKey = scMenu.ArrayKey(c_name, parName);
                // An unknown name yields null rather than an array.
                if (larKey.Length > 0) { larOptions = GetMenuOptions(this[larKey[0]].atId); }
                else { larOptions = null; }
            }
            catch (Exception er)
            {
                larOptions = null;
                // Errors are reported together with the requested name and also give null.
                GearModelCore.ShowException(er, Name, nameof(GetMenuOptions), parName);
            }

            return larOptions;
        }
        protected SectorMenu[] GetMenuOptions(int parId)
        {
            // Selects the keys of the children whose ParentId text equals the id, so id 5 matches
            // ParentId "5"; those keys then pick the options out of scMenu.
            string[] larKey = scMenu.ArrayKey(c_parentid, parId.ToString());
            return ArrayNode(larKey);
        }
        /// <summary>
        /// Gets Menu option by its name
        /// </summary>
        /// <param name="parName">name of Menu option</param>
        /// <returns></returns>
        public SectorMenu GetMenuOption(string parName)
        {
            SectorMenu loMenu = null;

            try
            {
                // Linear scan in collection order, comparing with GearAux.IsEqualStr; the first
                // match wins, and null is returned when nothing matches or an error occurs.
                foreach (SectorMenu loChild in scMenu.ArrayOf<SectorMenu>())
                {
                    if (GearAux.IsEqualStr(loChild.atName, parName))
                    {
                        loMenu = loChild;
                        break;
                    }
                }
            }
            catch (Exception er)
            {
                GearModelCore.ShowException(er, Name, nameof(GetMenuOption));
            }

            return loMenu;
        }
        /// <summary>
        /// Gets menu value based on parId
        /// </summary>
        /// <param name="parId">value of identification</param>
        /// <returns>object</returns>
        public SectorMenu GetMenuById(int parId)
        {
            // Works because scMenu is keyed by id, so id 7 is looked up as the key "7".
            return scMenu.ValueAs<SectorMenu>(parId.ToString());
        }
        /// <summary>
        /// Creates a NodeMenu child under this node; the static overload does the same under any
        /// given node.
        /// </summary>
        public SectorMenu NodeCreate() => this.NodeCreate<SectorMenu>(c_node);
        public static SectorMenu NodeCreate(RawXml parRoot) => parRoot.NodeCreate<SectorMenu>(c_node);
        #endregion Methods

        #region Contructor
        public SectorMenu(RawXml parRawXml) : base(parRawXml)
        {
            try
            {
                // Enabled gets the default "true" through SetDefault before the children are
                // indexed.
                SetDefault(c_enabled, "true");
                scMenu = this.SectorOf<SectorMenu>(c_node, c_id);
            }
            catch (Exception er)
            {
                // A failure is only reported, so the object can exist with scMenu null.
                GearModelCore.ShowException(er, Name, "SectorMenu::Constructor");
            }
        }
        public override void Close()
        {
            // The index is closed and dropped before the base node closes; the null check lets
            // Close run after a failed constructor.
            scMenu?.Close();
            scMenu = null;
            base.Close();
        }
        #endregion
    }
}
