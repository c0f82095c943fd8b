/*
 * Models a WPF Grid with its RowDefinitions and ColumnDefinitions property elements. Both
 * constructors run the protected Init, which gets or adds those two sections so that scRow and
 * scCol find them. The public Init adds one definition per requested row and column, optionally
 * sized Auto. Add sets a child's row and column and then appends it to the grid.
 */
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Markup_WPF {
    public class XamlGrid : RawMarkup {
        #region for XamlGrid
        private const string Name = "XamlGrid";
        protected const string c_sectorrow = "Grid.RowDefinitions";
        protected const string c_sectorcol = "Grid.ColumnDefinitions";
        protected const string c_noderow = "RowDefinition";
        protected const string c_nodecol = "ColumnDefinition";
        #endregion for XamlGrid

        public RawMarkup scRow { get { return this[c_sectorrow]; } }
        public RawMarkup scCol { get { return this[c_sectorcol]; } }

        public bool Background(string parColor, string parOpacity) {
            // Targets the Background property element named after this node, such as
            // Grid.Background for a Grid.
            return Background(atNodeName + ".Background", parColor, parOpacity);
        }
        public bool Add(int parRow, int parCol, RawMarkup parXaml) {
            parXaml.GridCell(parRow, parCol);
            MarkupAdd("", parXaml);
            return true;
        }
        public bool Init(int parRows, int parCols ) {
            return Init(parRows, parCols, false,false);
        }
        /// <summary>
        /// With 3 rows, 2 columns and auto height only, three RowDefinition nodes get Height Auto,
        /// and two ColumnDefinition nodes keep the default width.
        /// </summary>
        public bool Init(int parRows, int parCols,bool parAutoHeight, bool parAutoWidth) {
            RawMarkup vNd;
            for (int itRow = 0; itRow < parRows; itRow++) {
                vNd = scRow.XamlAdd<RawMarkup>("",c_noderow,"");
                if (parAutoHeight) { vNd.atHeight = "Auto"; }
            }
            for (int itCol = 0; itCol < parCols; itCol++) {
                vNd = scCol.XamlAdd<RawMarkup>("", c_nodecol, "");
                if (parAutoWidth) { vNd.atWidth = "Auto"; }
            }
            return true;
        }

        protected bool Init() {
            // Get-or-add keeps the existing definition sections of wrapped markup instead of
            // adding second copies.
            RawXml vChild = GetOrAdd(c_sectorrow,c_sectorrow,"");
            vChild = GetOrAdd(c_sectorcol,c_sectorcol,"");
            return true;
        }

        public XamlGrid(string parId) : base(sollalix_MarkupTag.Grid,parId) { Init(); }
        public XamlGrid(RawXml parXml) : base(parXml) { Init(); }
    }

}
