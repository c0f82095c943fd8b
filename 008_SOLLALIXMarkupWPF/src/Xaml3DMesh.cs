/*
 * Wraps two pieces of WPF 3D markup as RawMarkup nodes. The first is a MeshGeometry3D whose
 * Positions, TextureCoordinates and TriangleIndices attributes are read and written as raw
 * strings. The second is a Transform3DGroup holding scale, translate and rotate children. After
 * its content is loaded, the transform wrapper needs Init, which finds the Children node, sorts it
 * by node name so each transform can be looked up by element name, and caches the
 * AxisAngleRotation3D node. SetRotate and TranslateOffset then write attributes into those nodes.
 * On an exception they show it and return false.
 */
using System;
using System.Globalization;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Markup_WPF {
    /// <summary>
    /// Each property maps to one attribute of the mesh element, and values pass through unparsed,
    /// so the caller formats the point and index lists.
    /// </summary>
    public class Xaml3DMesh : RawMarkup {
        // 3d_mesh
        #region for Xaml3DMesh
        private const string Name = "Xaml3DMesh";
        private const string c_position = "Positions";
        private const string c_texture = "TextureCoordinates";
        private const string c_triangle = "TriangleIndices";
        public const string c_node = "Xaml3DShape";
        #endregion for Xaml3DMesh
        #region public => get, set
        public string atPosition {
            get { return ValueStr(c_position); }
            set { SetValue(c_position, value); }
        }
        public string atTextureCoordinates {
            get { return ValueStr(c_texture); }
            set { SetValue(c_texture, value); }
        }
        public string atTriangle {
            get { return ValueStr(c_triangle); }
            set { SetValue(c_triangle, value); }
        }
        #endregion public => get, set

        /// <summary>
        /// The RawXml overload wraps existing markup, and the parameterless one starts a fresh
        /// MeshGeometry3D node.
        /// </summary>
        public Xaml3DMesh(RawXml parRawXml) : base(parRawXml) { }
        public Xaml3DMesh() : base(sollalix_MarkupTag.MeshGeometry3D, "") { }
    }
    public class XamlTransform3D : RawMarkup {
        #region for XamlTransform3D
        private const string Name = "XamlTransform3D";
        private const string c_rotate3d = "RotateTransform3D";
        private const string c_translate3d = "TranslateTransform3D";
        private const string c_scale3d = "ScaleTransform3D";
        private const string c_node = "Transform3DGroup";

        #endregion for XamlTransform3D
        #region private => nodes
        /// <summary>
        /// Set only by Init. The three lookups below index it by element name, so before Init they
        /// throw, and the setters turn that into a false result.
        /// </summary>
        private RawMarkup ndChildren { get; set; }
        private RawMarkup ndScale3D { get { return ndChildren[c_scale3d]; } }
        private RawMarkup ndTranslate3D { get { return ndChildren[c_translate3d]; } }
        private RawMarkup ndRotate3D { get { return ndChildren[c_rotate3d]; } }
        /// <summary>
        /// Cached AxisAngleRotation3D node, reached as RotateTransform3D, then its first child (the
        /// Rotation property element), then that element's first child. This matches the layout
        /// built by GearXaml3D.CreateTransform3D.
        /// </summary>
        private RawMarkup ndRotate3DAxis { get; set; }
        #endregion private => nodes

        #region public => set values
        //Transform3DGroup
        //.Children {int 0 3#
        //    [ScaleTransform3D]
        //        .ScaleX {number 1}
        //        .ScaleY {number 1}
        //        .ScaleZ {number 1}
        //    [TranslateTransform3D]
        //        .OffsetX {number 0}
        //        .OffsetY {number 0}
        //        .OffsetZ {number 0}
        //    [RotateTransform3D]
        //        .Rotation {string Anon}
        //            [AxisAngleRotation3D]
        //                .Angle {number 0}
        //                .Axis {int 0 3#
        //                    [0] {int [Rotation]-135.045456955064}
        //                    [1] {int [Rotation]0.745065642995686}
        //                    [2] {int [Rotation]-0.666927179484833}
        public bool SetRotate(double parX, double parY, double parZ, double parAngle) {
            // Returns false when the axis node was never cached or a write throws. The exception
            // is shown, not rethrown.
            bool rsFix = false;
            try {
                // The axis is written as one "x, y, z" attribute string; the numbers are formatted
                // with the invariant culture, so the decimal separator is always a point.
                string vAxis = string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}", parX, parY, parZ);
                ndRotate3DAxis.SetValue("Axis", vAxis);
                ndRotate3DAxis.SetValue("Angle", parAngle);

                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "SetRotate"); }
            return rsFix;
        }
        public bool TranslateOffset(double parX, double parY, double parZ) {
            bool rsFix = false;
            try {
                // Offsets are written one attribute at a time, so an exception partway leaves the
                // earlier offsets already updated.
                ndTranslate3D.SetValue("OffsetX", parX);
                ndTranslate3D.SetValue("OffsetY", parY);
                ndTranslate3D.SetValue("OffsetZ", parZ);
                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "TranslateOffset"); }
            return rsFix;
        }
        #endregion public => set values

        internal bool Init(){
            bool rsFix = false;
            try {
                // The group's first child is expected to be the Transform3DGroup.Children element.
                ndChildren = this.GetNode(0);
                // The axis node is cached only when sorting the children by node name succeeds;
                // otherwise it stays null and SetRotate returns false.
                if (rsFix = ndChildren.SectorByNodeName()) {
                    ndRotate3DAxis = ndRotate3D.GetNode(0).GetNode(0);
                }
                // Whenever no exception is thrown, true is returned whatever the sort step
                // reported.
                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "Init"); }
            return rsFix;
        }

        /// <summary>
        /// Wraps parsed XML, parses a content string, or starts an empty Transform3DGroup. The
        /// setters depend on Init having run afterwards.
        /// </summary>
        public XamlTransform3D(RawXml parXml) : base(parXml) { }
        public XamlTransform3D(string parContent) : base(parContent) { }
        public XamlTransform3D() : base("Transform3DGroup", "") { }

    }
}
