using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using SOLLALIX.Markup_Core;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Render;

namespace SOLLALIX.Platform_Core
{
    /// <summary>
    /// XAML text to WPF objects and back.
    /// </summary>
    public static class GearWpfMarkup
    {
        private const string Name = "GearWpfMarkup";
        private const string c_presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string c_xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// A root written without namespaces gets the WPF ones.
        /// </summary>
        public static T XamlParse<T>(string parXaml)
        {
            if (!parXaml.Contains("xmlns=\""))
            {
                int iEnd = parXaml.IndexOfAny(new[] { ' ', '/', '>' }, parXaml.IndexOf('<') + 1);
                parXaml = parXaml.Insert(iEnd, $" xmlns=\"{c_presentation}\" xmlns:x=\"{c_xaml}\"");
            }
            return (T)XamlReader.Parse(parXaml);
        }

        public static string XamlSave(object parElement) { return XamlWriter.Save(parElement); }

        public static T Parse3D<T>(RawMarkup parShape)
        {
            return GearReflection.CreateTypeT<T>(XamlParse<GeometryModel3D>(parShape.atNodeContent));
        }

        /// <summary>
        /// Builds the render's page and hands on its content. Style keys in parStyle are replaced
        /// by the styles of the page's resources, so the caller keeps them.
        /// </summary>
        public static T RenderControl<T>(PlatformRender parRender, object[] parStyle)
        {
            UserControl ucPage = XamlParse<UserControl>(parRender.atXmlDocument);
            if (parStyle != null)
            {
                for (int i = 0; i < parStyle.Length; i++)
                    if (parStyle[i] is string sKey) { parStyle[i] = ucPage.TryFindResource(sKey); }
            }
            object oContent = ucPage.Content;
            ucPage.Content = null;
            return (T)oContent;
        }

        /// <summary>
        /// A Border of the given style, built by the render, takes the element's place and holds it.
        /// </summary>
        public static FrameworkElement SetBorder(PlatformRender parRender, string parStyle, FrameworkElement parElement)
        {
            Border bdNew = parRender.ParseWpf<Border>(new XamlBorder("") { atStyle = parStyle });
            if (bdNew == null) { return null; }
            if (parElement.Parent != null) { GearWpfElement.ReplaceElement(parElement, bdNew); }
            bdNew.Child = parElement;
            return bdNew;
        }
    }
}
