/*
 * Builds a WPF GeometryModel3D node whose Geometry and Transform property elements hold a mesh and
 * a transform group. A mesh can be attached whole, which replaces whatever the Geometry element
 * held. It can also be created on first use and then filled with position, texture and triangle
 * strings. Init parses the fixed transform markup from GearXaml3D, attaches it under the Transform
 * element and initialises it, so rotation and offset can be set only after Init.
 */
using System;

using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Const;
using SOLLALIX.Markup_Core;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Markup_WPF {
    public class Xaml3DShape :RawMarkup{
        #region for Xaml3DShape
        private const string Name = "Xaml3DShape";
        private const string c_geometry = "GeometryModel3D.Geometry";
        private const string c_material = "GeometryModel3D.Material";
        private const string c_backmaterial = "GeometryModel3D.Geometry";
        private const string c_transform = "GeometryModel3D.Transform";
        public const string c_node = "GeometryModel3D";
        #endregion for Xaml3DShape

        // 3d_mesh
        // 3d_transform

        public Xaml3DMesh nd3DMesh { get; private set; }
        /// <summary>
        /// Null until Init has parsed the transform. Gives access to SetRotate and TranslateOffset
        /// for this shape.
        /// </summary>
        public XamlTransform3D ndTransform3D { get; private set; }

        /// <summary>
        /// Clears any existing children of the Geometry element first, so the shape holds only the
        /// given mesh. It does not assign nd3DMesh.
        /// </summary>
        public bool SetMesh(Xaml3DMesh par3DMesh) {
            RawMarkup rsFix = GetOrAdd<RawMarkup>(c_geometry);
            if (rsFix.ndCount > 0) { rsFix.DeleteAll(); }
            rsFix.NodeAdd(par3DMesh);
            return true;
        }
        public bool SetMesh(string parPosition, string parTexture, string parTriangle) {
            bool rsFix = false;
            try {
                // The mesh is created once and then reused, so repeated calls overwrite the same
                // three attributes instead of adding more meshes.
                if (nd3DMesh == null) {
                    // 3d_mesh
                    nd3DMesh = GetOrAddSector<Xaml3DMesh>(c_geometry, Name, sollalix_MarkupTag.MeshGeometry3D);
                }
                nd3DMesh.atPosition = parPosition;
                nd3DMesh.atTextureCoordinates = parTexture;
                nd3DMesh.atTriangle = parTriangle;
                rsFix = true;
            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "SetMesh"); }
            return rsFix;
        }
        /// <summary>
        /// Returns null instead of throwing when lookup or creation fails. The caller's next
        /// property write then throws inside its own try block.
        /// </summary>
        private T GetOrAddSector<T>(string parSector,string parId, sollalix_MarkupTag parMarkup) where T : RawMarkup {
            T rnAdd;
            try {
                rnAdd = GetOrAdd<RawMarkup>(parSector).XamlAdd<T>(parId, parMarkup, "");
            } catch (Exception ex) {  rnAdd = null; GearMarkupCore.ShowException(ex, Name, "GetOrAddSector");  }
            return rnAdd;
        }

        public bool Init() {
            bool rsFix = false;
            try {
                // Parsed from a fixed string, so each shape starts with scale 1, zero offsets and
                // a zero-degree rotation about the Y axis.
                ndTransform3D=GearXml.ParseContent<XamlTransform3D>(GearXaml3D.CreateTransform3D());
                GetOrAdd<RawMarkup>(c_transform).NodeAdd(ndTransform3D);
                // A parse or attach failure throws and yields false. Otherwise the result is the
                // transform's own Init result.
                rsFix =ndTransform3D.Init();

            } catch (Exception ex) { GearMarkupCore.ShowException(ex, Name, "Init"); }
            return rsFix;
        }

        /// <summary>
        /// The named overload builds its tag through XamlConstant.MarkupTag from the given name.
        /// </summary>
        public Xaml3DShape(string parXName) : base(XamlConstant.MarkupTag(sollalix_MarkupTag.GeometryModel3D, parXName), "") { }
        public Xaml3DShape() : base(sollalix_MarkupTag.GeometryModel3D, "") { }
    }

    static class GearXaml3D {
        private const string Name = "GearXaml3D";

        /// <summary>
        /// Returns a DiffuseMaterial element string with the colour inserted as given, unescaped.
        /// </summary>
        static internal string DiffuseBrush(string parColor) {
            return string.Format(@"<DiffuseMaterial Brush=""{0}"" />", parColor);
        }
        /// <summary>
        /// The nesting matters: XamlTransform3D.Init expects the Children element first, and the
        /// AxisAngleRotation3D two levels under RotateTransform3D.
        /// </summary>
        static internal string CreateTransform3D() {
            return @"<Transform3DGroup>" +
                @"  <Transform3DGroup.Children>" +
                @"    <ScaleTransform3D ScaleX=""1"" ScaleY=""1"" ScaleZ=""1"" />" +
                @"    <TranslateTransform3D OffsetX=""0"" OffsetY=""0"" OffsetZ=""0""/>" +
                @"    <RotateTransform3D>" +
                @"      <RotateTransform3D.Rotation>" +
                @"        <AxisAngleRotation3D Axis=""0,1,0"" Angle=""0"" />" +
                @"      </RotateTransform3D.Rotation>" +
                @"    </RotateTransform3D>" +
                @"  </Transform3DGroup.Children>" +
                @"</Transform3DGroup>";
        }
    }
}
