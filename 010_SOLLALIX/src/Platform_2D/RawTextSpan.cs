/*
 * Wraps a WPF TextBlock, exposing its text and ellipsis trimming. It can convert itself into a
 * RawTextBox through GearWpfElement.ParseTextBox.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SOLLALIX.Platform_2D
{
    public class RawTextSpan : RawElement
    {
        const string Name = "RawTextSpan";
        public TextBlock fwTextSpan { get { return fwElement as TextBlock; } }

        public string atText
        {
            get { return fwTextSpan.Text; }
            set { fwTextSpan.Text = value; }
        }

        public bool atTextTrimming
        {
            // Any trimming mode other than None reads as true.
            get { return fwTextSpan.TextTrimming != TextTrimming.None; }
            // Only true is acted on, setting CharacterEllipsis; assigning false leaves the current
            // trimming as it is.
            set { if (value) {
                    fwTextSpan.TextTrimming = TextTrimming.CharacterEllipsis;
                }
            }
        }

        public T Transform<T>() where T : RawElement
        {
            T mo;

            // RawTextBox is the only supported target. Because T is a RawElement class, any other
            // T yields null, as does a ParseTextBox result that is not a T.
            Type tp = typeof(T);
            if (typeof(RawTextBox).Equals(tp))
            {
                mo = GearWpfElement.ParseTextBox(this) as T;
            }
            else
            {
                mo = default(T);
            }
            return mo;
        }

        public RawTextSpan(string parName) :  base(new TextBlock(), parName)
        {
        }

        public RawTextSpan(TextBlock parElement) : base(parElement)
        {

        }
    }
}
