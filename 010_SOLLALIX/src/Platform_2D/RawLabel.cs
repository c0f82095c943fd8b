/*
 * Adapts a WPF Label to IRawInput, treating its content as the value whether that content is plain
 * or a TextBlock. Reading unwraps a TextBlock to its text, and writing keeps an existing TextBlock
 * and only replaces its text, so formatting set on the TextBlock survives updates. The styling
 * methods copy font, colour and alignment from a NodeStyle or from plain arguments onto the label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_AppXml;

namespace SOLLALIX.Platform_2D
{
    public class RawLabel : RawElement, IRawInput
    {
        private const string Name = "RawLabel";

        private Label fwLabel
        {
            get { return (fwElement as Label); }
        }
        //==== Property
        public object atContent
        {
            get { return (fwLabel.Content); }
            set { fwLabel.Content = value; }
        }
        public string atValue
        {
            get
            {
                string strResult;
                if (fwLabel.Content is TextBlock)
                {
                    // A TextBlock gives its text; any other non-string content gives null here,
                    // unlike GetValue, which returns such content as it is.
                    strResult = ((TextBlock) fwLabel.Content).Text;
                }
                else
                {
                    strResult = fwLabel.Content as string;
                }
                return ( strResult );
            }
        }
        //==== Method Section
        public object GetValue()
        {
            object obResult;
            try
            {
                // Content other than a TextBlock is returned unchanged, so callers may receive a
                // control or a number, not only a string.
                obResult = fwLabel.Content;
                if (obResult is TextBlock)
                {
                    obResult = ((TextBlock)obResult).Text;
                }
            }
            catch (Exception e_x)
            {
                obResult = null;
                Platform_Core.GearPlatform.ShowException(e_x, Name, "GetValue", atName);
            }
            return (obResult);
        }

        public bool SetValue(object parValue)
        {
            bool blResult = false;
            try
            {
                // Writing into the existing TextBlock keeps its own font and wrapping; only its
                // text changes.
                if (fwLabel.Content is TextBlock)
                {
                    ((TextBlock) fwLabel.Content).Text = GearBase.ParseStr(parValue);
                }
                else
                {
                    // Otherwise the content becomes the value object itself, not a string made
                    // from it.
                    fwLabel.Content = parValue;
                }
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetValue", atName);
            }
            return (blResult);
        }

        public bool SetDefault(object parValue)
        {
            bool blResult = false;
            // Fills in the value only when GearAux.Length reports the current one as empty; a
            // label that already shows something counts as success.
            if (GearAux.Length(GetValue()) == 0)
            {
                blResult = SetValue(parValue);
            }
            else
            {
                blResult = true;
            }
            return (blResult);
        }
        public bool FontResize(double parInc)
        {
            // A negative increment shrinks the text; the size is changed first and
            // RefreshMeasure's result is returned.
            fwLabel.FontSize += parInc;
            return (RefreshMeasure());
        }

        public void HighLight(NodeStyle parStyle)
        {
            // Only the style's first background colour is used here.
            fwLabel.Background = GearWpfBrush.SolidColor(parStyle.atBackColor1);
            fwLabel.Foreground = GearWpfBrush.SolidColor(parStyle.atFontColor);
            fwLabel.FontWeight = GearWpfFont.ParseFontWeight(parStyle.atFontWeight);
        }
        public void SetStyle(string parFontFamily, int parFontSize, string parForeground)
        {
            fwLabel.FontFamily = GearWpfFont.ParseFontFamily(parFontFamily);
            fwLabel.FontSize = parFontSize;
            fwLabel.Foreground = GearWpfBrush.SolidColor(parForeground);
        }

        public void SetStyle(NodeStyle parStyle)
        {
            // This overload sets alignment, font and foreground but leaves the background, so a
            // background set by HighLight stays.
            fwLabel.HorizontalContentAlignment = parStyle.AlignText<HorizontalAlignment>();

            fwLabel.FontFamily = GearWpfFont.ParseFontFamily(parStyle.atFontFamily);
            fwLabel.FontStyle = GearWpfFont.ParseFontStyle(parStyle.atFontStyle);
            fwLabel.FontWeight = GearWpfFont.ParseFontWeight(parStyle.atFontWeight);
            fwLabel.Foreground = GearWpfBrush.SolidColor(parStyle.atFontColor);

            fwLabel.FontSize = parStyle.atFontSize;
        }
        //==== Constructor
        public RawLabel(string parName)
            : base(new Label(), parName)
        {
        }
        public RawLabel(FrameworkElement parElement)
            : base(parElement)
        {
        }
        internal RawLabel(Label parElement)
            : base(parElement)
        {
        }

        public static RawLabel CreateLabel(string parName, string parContent)
        {
            // Creates a label and sets its content in one step.
            return (new RawLabel(parName) {atContent = parContent});
        }
    }
}
