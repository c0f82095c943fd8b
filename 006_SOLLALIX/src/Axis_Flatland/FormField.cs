/*
 * Wraps a NodeField with a render so the field can build its own form controls through the shared
 * markup builder. InputElement picks the control from atInputType and passes the height as text
 * along with the FormInput style. InputLabel builds a label from a prefix plus the field name with
 * the FormLabel style. Both report errors through GearViewCore.ShowException and return null on
 * failure, including an input type that has no case.
 */
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;
using SOLLALIX.View_Control;
using SOLLALIX.View_Core;
using System;

namespace SOLLALIX.Axis_Flatland
{
    public class FormField : NodeField
    {
        private const string Name = "FormField";
        private MarkupCore    axMarkup => GearViewCore.axMarkup;

        private DiceRender    ndRender { get; set; }

        /// <summary>
        /// Styles are looked up from the render on every read, not cached.
        /// </summary>
        public NodeStyle ndInputStyle => ndRender.GetStyle<NodeStyle>("FormInput");
        private NodeStyle ndLabelStyle => ndRender.GetStyle<NodeStyle>("FormLabel");

        /// <summary>
        /// TextReadOnly differs from TextBox only by the final true flag, and TextRange passes 2.
        /// ComboColor takes no style, and Image takes neither style nor height.
        /// </summary>
        public RawMarkup InputElement(double parHeight)
        {
            RawMarkup nrInput;

            try
            {
                // Uses default formatting, so the decimal separator follows the current culture:
                // 24.5 becomes "24.5" or "24,5".
                string heVal = parHeight.ToString();
                switch (atInputType)
                {
                    case sollalix_Input.TextBox: nrInput = axMarkup.CreateTextBox(this, ndInputStyle, heVal, false); break;
                    case sollalix_Input.TextReadOnly: nrInput = axMarkup.CreateTextBox(this, ndInputStyle, heVal, true); break;
                    case sollalix_Input.TextRange: nrInput = axMarkup.CreateTextRange(this, ndInputStyle, heVal, 2); break;
                    case sollalix_Input.Password: nrInput = axMarkup.CreatePassWordBox(this, ndInputStyle, heVal); break;
                    case sollalix_Input.ComboColor: nrInput = axMarkup.CreateComboColor(this, heVal); break;
                    case sollalix_Input.ComboBox: nrInput = axMarkup.CreateComboBox(this, ndInputStyle, heVal); break;
                    case sollalix_Input.Image: nrInput = axMarkup.CreateImage(this); break;
                    default: throw new Error_Object_Implemented(atInputType, atName);
                }
            }
            catch (Exception ex)
            {
                nrInput = null;
                GearViewCore.ShowException(ex, Name, "InputElement");
            }
            return nrInput;
        }

        public XamlLabel InputLabel(string parPrefix, sollalix_Alignment parAlignmentH)
        {
            XamlLabel lbInput;

            try
            {
                lbInput = axMarkup.GetLabel(this, parPrefix + atName, ndLabelStyle, parAlignmentH);
            }
            catch (Exception ex)
            {
                lbInput = null;
                GearViewCore.ShowException(ex, Name, "InputLabel");
            }
            return lbInput;
        }

        /// <summary>
        /// Field data comes from parField through the base; the render is kept only for style
        /// lookups.
        /// </summary>
        public FormField(DiceRender parRender, NodeField parField) : base(parField)
        {
            ndRender = parRender;
        }
    }
}
