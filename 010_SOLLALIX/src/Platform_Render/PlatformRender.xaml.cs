/*
 * Turns markup into WPF elements and wraps them for the rest of the platform. Each parse path
 * stores the markup text with SetContent, and GearWpfMarkup.RenderControl then renders this
 * control's current content with an optional style array. The resulting FrameworkElement is
 * wrapped in a RawElement and converted to the requested subtype. Named interfaces are looked up
 * in the SectorInterface set by the constructor. Failures are reported through
 * GearPlatform.ShowException and come back as null or default. The content is shared state on this
 * control, so each parse replaces what the previous one stored.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input.StylusPlugIns;

namespace SOLLALIX.Platform_Render
{
	public class PlatformRender : XamlUserControl
    {
        #region Implement 

        private const string Name = "PlatformRender";

        /// <summary>
        /// Both indexers read scInterface, which only the SectorInterface constructor assigns here.
        /// </summary>
        public NodeInterface this[int index] { get { return scInterface[index]; } }

        public NodeInterface this[string key] { get { return scInterface[key]; } }
        #endregion
        #region Property 

        /// <summary>
        /// The as cast yields null when the root node is not a FileApplication.
        /// </summary>
        public FileApplication ndRoot { get { return (scInterface.ndRoot as FileApplication); } }
        #endregion
        #region Attribute 

        public TabStyle scTabStyle { get; private set; }
        #endregion
        #region Implement Markup

        /// <summary>
        /// Looks the key up in scInterface, renders its content with no style array, then converts
        /// the wrapped element to T.
        /// </summary>
        public T ParseInterface<T>(string parKey) where T : RawElement
        {
            return ParseInterface(parKey).Parse<T>();
        }

        public RawElement ParseInterface(string parKey)
        {
            return new RawElement(WpfInterface<FrameworkElement>(parKey));
        }

        public T ParseInterface<T> (NodeInterface parInterface) where T : RawElement
        {
            return ParseInterface<T> (parInterface, null);
        }

        /// <summary>
        /// Returns default(T) when rendering yields no element, rather than converting a null.
        /// </summary>
        public T ParseInterface<T>(NodeInterface parInterface, object [] parStyle) where T : RawElement
        {
            RawElement l_Element;
            T l_Result = default (T);

            l_Element = ParseInterface (parInterface, parStyle);

            if (l_Element != null)
            {
                l_Result = l_Element.Parse<T> ();
            }

            return l_Result;
        }

        public RawElement ParseInterface (NodeInterface parInterface)
        {
            return ParseInterface (parInterface, null);
        }

        /// <summary>
        /// Renders the interface's atContent with the given style array. The one-argument overloads
        /// pass null here, which means no style.
        /// </summary>
        public RawElement ParseInterface(NodeInterface parInterface, object[] parStyle)
        {
            FrameworkElement l_Temp;
            RawElement l_Result = null;

            l_Temp = ParseWpf<FrameworkElement>(parInterface.atContent, parStyle);

            if (l_Temp != null)
            {
                l_Result = new RawElement(l_Temp);
            }

            return l_Result;
        }

        public T WpfInterface<T> (string parKey)
        {
            return WpfInterface<T>(scInterface[parKey]);
        }

        public T WpfInterface<T>(NodeInterface parInterface, object[] parStyle)
        {
            return ParseWpf<T>(parInterface.atContent, parStyle);
        }

        public T WpfInterface<T>(NodeInterface parInterface)
        {
            return ParseWpf<T>(parInterface.atContent, null);
        }

        /// <summary>
        /// Rebuilds scTabStyle on every call from the nodes of XamlConstant.scFlatTabbed. Each node
        /// gives its first attribute name as the key and its first value. On an exception it
        /// returns null, and scTabStyle keeps whatever entries were added before the failure.
        /// </summary>
        public object[] TabStyleArray ()
        {
            object [] l_Result;

            try
            {
                RawXml [] l_Group;

                l_Group = XamlConstant.scFlatTabbed.ArrayNode ();

                scTabStyle = new TabStyle ();

                foreach (RawXml l_Node in l_Group)
                {
                    scTabStyle.Add (l_Node.ndXmlKeyValue.AttribName (0), l_Node.ValueStr(0));
                }

                l_Result = scTabStyle.ArrayValue ();
            }
            catch (Exception l_Ex)
            {
                l_Result = null;
                GearPlatform.ShowException (l_Ex, Name, "TabStyleArray");
            }

            return l_Result;
        }

        public RawBorder SetBorder (RawElement parElement, string parStyle)
        {
            RawBorder l_Result = null;

            try
            {
                FrameworkElement l_Border;

                // GearWpfMarkup.SetBorder wraps the element in a border styled by parStyle. A null
                // border or an exception leaves the result null.
                l_Border = GearWpfMarkup.SetBorder (this, parStyle, parElement.fwElement);

                if (l_Border != null)
                {
                    l_Result = new RawBorder (l_Border);
                }
            }
            catch (Exception l_Ex)
            {
                GearPlatform.ShowException (l_Ex, Name, "SetBorder");
            }

            return l_Result;
        }

        public XamlTable ParseTable(RawTable parTable, int parRowIni, int parRowEnd)
        {
            XamlTable l_Result;

            try
            {
                // The table name passes through RemoveSpecial before SetTable builds the table.
                // TableData then fills rows parRowIni to parRowEnd, and any exception gives null.
                l_Result = SetTable(parTable.atName.RemoveSpecial());

                l_Result.TableData(parTable, parRowIni, parRowEnd);
            }
            catch (Exception l_Ex)
            {
                l_Result = null;
                GearPlatform.ShowException(l_Ex, Name, "ParseTable");
            }

            return l_Result;
        }


        public T ParseXaml<T>(RawMarkup parXaml) where T : RawElement
        {
            return Parse(parXaml).Parse<T>();
        }

        public RawElement Parse(RawMarkup parXaml)
        {
            return Parse<RawElement>(parXaml);
        }

        public RawGrid CreateGrid(XamlGrid parGrid)
        {
            RawGrid l_Result;

            try
            {
                l_Result = Parse<RawGrid>(parGrid);
            }
            catch (Exception l_Ex)
            {
                l_Result = null;
                GearPlatform.ShowException(l_Ex, Name, "CreateGrid");
            }

            return l_Result;
        }



        /// <summary>
        /// Wraps the markup in an unnamed XamlBorder that carries parBorderStyle, so the rendered
        /// result is that border with the markup inside. The border is rendered with no style
        /// array.
        /// </summary>
        public T ParseWpf<T>(RawMarkup parXaml, string parBorderStyle)
        {
            XamlBorder l_Border;

            l_Border = new XamlBorder ("") { atStyle = parBorderStyle };

            l_Border.SetContent (parXaml);

            return ParseWpf<T> (l_Border);
        }




        internal T ParseWpf<T>(RawMarkup parXaml)
        {
            return ParseWpf<T>(parXaml.atNodeContent, null);
        }

        /// <summary>
        /// SetContent must come before Parse&lt;T&gt;(parStyle) because rendering reads the content
        /// just stored on this control.
        /// </summary>
        private T ParseWpf<T> (string parXaml, object[] parStyle)
        {
            T l_Result;

            try
            {
                SetContent(parXaml);

                l_Result = Parse<T>(parStyle);
            }
            catch (Exception l_Ex)
            {
                l_Result = default (T);
                GearPlatform.ShowException(l_Ex, Name, "ParseWpf");
            }

            return l_Result;
        }


        #endregion 
        #region Implement Element

        public T Parse<T>(RawMarkup parXaml) where T : RawElement
        {
            return Parse<T>(parXaml.atNodeContent);
        }

        /// <summary>
        /// Same store-then-render order as ParseWpf, except the element is wrapped and converted to
        /// T. Errors are reported under the ParseWpf label.
        /// </summary>
        public T Parse<T>(string parXaml) where T : RawElement
        {
            T l_Result;

            try
            {
                SetContent(parXaml);

                l_Result = Parse<T>();
            }
            catch (Exception l_Ex)
            {
                l_Result = default (T);
                GearPlatform.ShowException(l_Ex, Name, "ParseWpf");
            }

            return l_Result;
        }

        /// <summary>
        /// Renders whatever content SetContent stored last, with no style array, so content must be
        /// set before this call.
        /// </summary>
        public T Parse<T>()  where T : RawElement
        {
            RawElement l_Element;
            T l_Result = default (T);

            l_Element = Parse ();

            if (l_Element != null)
            {
                l_Result = l_Element.Parse<T> ();
            }

            return l_Result;
        }

        public RawElement Parse ()
        {
            FrameworkElement l_fwElement;
            RawElement l_Result = null;

            l_fwElement = Parse<FrameworkElement> (null);

            if (l_fwElement != null)
            {
                l_Result = new RawElement(l_fwElement);
            }

            return l_Result;
        }

        /// <summary>
        /// Every ParseInterface, WpfInterface, ParseWpf and Parse path ends in this call.
        /// </summary>
        private T Parse<T>(object[] parStyle)
        {
            return GearWpfMarkup.RenderControl<T>(this, parStyle);
        }
        #endregion 


        #region C-Tor
        /// <summary>
        /// Loads the DefaultStyle entry into scStyle. Only when it holds at least one entry does it
        /// load the application style into scResource.
        /// </summary>
        public PlatformRender(SectorInterface parInterface) : this()
        {
            scInterface = parInterface;

            scStyle = scInterface.GetStyle<WpfStyle>("DefaultStyle");

            if (scStyle.ndCount > 0)
            {
                scResource.LoadAppStyle();
            }
        }

        /// <summary>
        /// Builds the control from XamlConstant.atPageTemplate but leaves scInterface unassigned,
        /// so the indexers, ndRoot and key lookups rely on the other constructor.
        /// </summary>
        public PlatformRender() : base (XamlConstant.atPageTemplate)
        {
        }
        #endregion
    }
}
