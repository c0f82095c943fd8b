// Stand-in for Spire.Presentation, which no registry here serves (not Spire.Presentation). It reads
// the real slides and shapes of a .pptx with DocumentFormat.OpenXml: slide size, slide ids, names
// and titles, each shape's id, name and frame (in points: its own transform, else its layout's,
// then its master's placeholder). Rendering is not rebuilt: SaveAsImage
// gives a blank bitmap of the shape's size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Spire.Presentation
{
    public class Presentation
    {
        /// <summary>English Metric Units in a point</summary>
        internal const float c_emuPoint = 12700f;
        private readonly List<ISlide> scSlide = new List<ISlide>();

        public bool HighQualityImage { get; set; }
        public bool SaveSubsetFonts { get; set; }
        /// <summary>
        /// EmbedTrueTypeFonts is read from the file and cannot be set in this stub, unlike
        /// Spire.Presentation, where it can be set.
        /// </summary>
        public bool EmbedTrueTypeFonts { get; private set; }
        public SlideSizeType SlideSize { get; private set; } = new SlideSizeType(new SizeF(720, 540));
        public SlideCollection Slides => new SlideCollection(scSlide);
        /// <summary>
        /// The folder is ignored here. Spire.Presentation uses fonts from this folder when
        /// rendering slides.
        /// </summary>
        public void SetCustomFontsFolder(string folder) { }

        public void LoadFromFile(string file)
        {
            scSlide.Clear();
            using PresentationDocument pdDoc = PresentationDocument.Open(file, false);
            PresentationPart ppMain = pdDoc.PresentationPart;
            P.SlideSize szSlide = ppMain.Presentation.SlideSize;
            if (szSlide != null) { SlideSize = new SlideSizeType(new SizeF(szSlide.Cx / c_emuPoint, szSlide.Cy / c_emuPoint)); }
            EmbedTrueTypeFonts = ppMain.Presentation.EmbedTrueTypeFonts?.Value ?? false;
            foreach (P.SlideId idSlide in ppMain.Presentation.SlideIdList?.Elements<P.SlideId>() ?? Enumerable.Empty<P.SlideId>())
            {
                SlidePart spSlide = (SlidePart)ppMain.GetPartById(idSlide.RelationshipId);
                scSlide.Add(new ISlide(idSlide.Id.Value, spSlide));
            }
        }
    }

    public class SlideSizeType
    {
        /// <summary>Size in points</summary>
        public SizeF Size { get; }
        /// <summary>Size in pixels at 96 dpi</summary>
        public SizeF SizeOfPx => new SizeF(Size.Width * 96 / 72, Size.Height * 96 / 72);
        public SlideSizeType(SizeF size) { Size = size; }
    }

    public class SlideCollection
    {
        private readonly List<ISlide> scSlide;
        public SlideCollection(List<ISlide> slides) { scSlide = slides; }
        public ISlide[] ToArray() { return scSlide.ToArray(); }
    }

    public class ShapeCollection
    {
        private readonly List<IShape> scShape;
        public ShapeCollection(List<IShape> shapes) { scShape = shapes; }
        public IShape[] ToArray() { return scShape.ToArray(); }
    }

    public class ISlide
    {
        private readonly List<IShape> scShape = new List<IShape>();
        public uint SlideID { get; }
        public string Name { get; }
        public string Title { get; }
        /// <summary>
        /// Setting this has no effect in this stub. In Spire.Presentation it controls whether
        /// master shapes are drawn.
        /// </summary>
        public bool ShowMasterShape { get; set; } = true;
        public ShapeCollection Shapes => new ShapeCollection(scShape);

        internal ISlide(uint id, SlidePart part)
        {
            P.Slide slide = part.Slide;
            SlideID = id;
            Name = slide.CommonSlideData?.Name?.Value ?? "";
            P.ShapeTree stTree = slide.CommonSlideData?.ShapeTree;
            if (stTree == null) { Title = ""; return; }
            foreach (OpenXmlElement oeShape in stTree.ChildElements)
            {
                P.NonVisualDrawingProperties nvProps = oeShape.Descendants<P.NonVisualDrawingProperties>().FirstOrDefault();
                if (nvProps == null || oeShape is P.NonVisualGroupShapeProperties || oeShape is P.GroupShapeProperties) { continue; }
                scShape.Add(new IShape(nvProps.Id.Value, nvProps.Name?.Value ?? "", Frame(oeShape, part)));
            }
            P.Shape spTitle = stTree.Elements<P.Shape>().FirstOrDefault(s => s.Descendants<P.PlaceholderShape>().Any(ph =>
                ph.Type != null && (ph.Type.Value == P.PlaceholderValues.Title || ph.Type.Value == P.PlaceholderValues.CenteredTitle)));
            Title = spTitle == null ? "" : string.Concat(spTitle.Descendants<A.Text>().Select(t => t.Text));
        }

        /// <summary>
        /// The shape's own transform (spPr/grpSpPr, or a graphic frame's xfrm); a placeholder
        /// without one takes the layout's, then the master's placeholder of the same idx or type.
        /// </summary>
        private static ShapeFrame Frame(OpenXmlElement parShape, SlidePart parPart)
        {
            P.PlaceholderShape phShape = parShape.Descendants<P.PlaceholderShape>().FirstOrDefault();
            OpenXmlElement oeXfrm = OwnTransform(parShape)
                ?? OwnTransform(Placeholder(parPart.SlideLayoutPart?.SlideLayout?.CommonSlideData?.ShapeTree, phShape))
                ?? OwnTransform(Placeholder(parPart.SlideLayoutPart?.SlideMasterPart?.SlideMaster?.CommonSlideData?.ShapeTree, phShape));
            A.Offset ofShape = oeXfrm?.GetFirstChild<A.Offset>();
            A.Extents exShape = oeXfrm?.GetFirstChild<A.Extents>();
            bool bFlipX = oeXfrm?.GetAttributes().Any(a => a.LocalName == "flipH" && a.Value == "1") ?? false;
            bool bFlipY = oeXfrm?.GetAttributes().Any(a => a.LocalName == "flipV" && a.Value == "1") ?? false;
            return new ShapeFrame((ofShape?.X ?? 0) / Presentation.c_emuPoint, (ofShape?.Y ?? 0) / Presentation.c_emuPoint,
                (exShape?.Cx ?? 0) / Presentation.c_emuPoint, (exShape?.Cy ?? 0) / Presentation.c_emuPoint, bFlipX, bFlipY);
        }

        private static OpenXmlElement OwnTransform(OpenXmlElement parShape)
        {
            if (parShape == null) { return null; }
            return (OpenXmlElement)parShape.GetFirstChild<P.ShapeProperties>()?.Transform2D
                ?? (OpenXmlElement)parShape.GetFirstChild<P.GroupShapeProperties>()?.TransformGroup
                ?? parShape.GetFirstChild<P.Transform>();
        }

        /// <summary>
        /// The placeholder of a layout or master answering parPh: same idx, else same type (a
        /// centered title answers a title; no type is an object placeholder).
        /// </summary>
        private static OpenXmlElement Placeholder(P.ShapeTree parTree, P.PlaceholderShape parPh)
        {
            if (parTree == null || parPh == null) { return null; }
            OpenXmlElement[] arPh = parTree.ChildElements.Where(e => e.Descendants<P.PlaceholderShape>().Any()).ToArray();
            P.PlaceholderShape PhOf(OpenXmlElement e) => e.Descendants<P.PlaceholderShape>().First();
            P.PlaceholderValues TypeOf(P.PlaceholderShape ph)
            {
                P.PlaceholderValues pvType = ph.Type?.Value ?? P.PlaceholderValues.Object;
                return pvType == P.PlaceholderValues.CenteredTitle ? P.PlaceholderValues.Title : pvType;
            }
            return (parPh.Index != null ? arPh.FirstOrDefault(e => PhOf(e).Index?.Value == parPh.Index.Value) : null)
                ?? arPh.FirstOrDefault(e => TypeOf(PhOf(e)) == TypeOf(parPh));
        }
    }

    public class ShapeFrame
    {
        public float Left { get; }
        public float Top { get; }
        public float Width { get; }
        public float Height { get; }
        public float CenterX => Left + Width / 2;
        public float CenterY => Top + Height / 2;
        public bool IsFlipX { get; }
        public bool IsFlipY { get; }
        public ShapeFrame(float left, float top, float width, float height, bool flipX, bool flipY)
        {
            Left = left; Top = top; Width = width; Height = height; IsFlipX = flipX; IsFlipY = flipY;
        }
    }

    public class IShape
    {
        public uint Id { get; }
        public string Name { get; }
        public ShapeFrame Frame { get; }

        /// <summary>
        /// A blank (transparent) bitmap of the shape's size at 96 dpi: rendering is not rebuilt.
        /// </summary>
        public Bitmap SaveAsImage()
        {
            return new Bitmap(Math.Max(1, (int)Math.Round(Frame.Width * 96 / 72)), Math.Max(1, (int)Math.Round(Frame.Height * 96 / 72)));
        }

        internal IShape(uint id, string name, ShapeFrame frame) { Id = id; Name = name; Frame = frame; }
    }
}
