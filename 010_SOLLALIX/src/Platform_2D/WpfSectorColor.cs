/*
 * Holds a keyed list of WpfRawColor entries, built from caller colour strings or from the property
 * names of the WPF Colors class, for use as a combo box items source.
 */
using SOLLALIX.Model_Collection;
using System;

namespace SOLLALIX.Platform_2D
{
    public class WpfSectorColor : SectorNode
    {
        private const string Name = "WpfRawColor";

        /// <summary>
        /// The WpfRawColor property that a combo box uses as its selected value path.
        /// </summary>
        public const string c_valuepath = "atName";

        public WpfRawColor[] ArrayNode()
        {
            return (ArrayOf<WpfRawColor>());
        }

        public bool LoadColors(string[] parColor)
        {
            // Earlier entries are cleared so each load starts from an empty list.
            if (ndCount > 0)
                DeleteAll();

            foreach (string color in parColor)
            {
                // Each string is both the key and the constructor argument.
                Add(color, new WpfRawColor(color));
            }

            return true;
        }

        public bool LoadSystemColors()
        {
            bool blResult = false;
            try
            {
                // Reflection over the static properties of Colors yields the named colours, such
                // as Red or AliceBlue.
                var item = typeof(System.Windows.Media.Colors).GetProperties();
                if (ndCount > 0)
                    DeleteAll();

                foreach (var itemRead in item)
                {
                    // The property name, not the colour value, is stored, so entries are
                    // identified by name.
                    Add(itemRead.Name, new WpfRawColor(itemRead.Name));
                }
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "LoadSystemColors");
            }
            return blResult;
        }
    }
}
