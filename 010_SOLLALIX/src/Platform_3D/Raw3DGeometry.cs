/*
 * Wraps a GeometryModel3D and gives access to its front and back diffuse materials, its image
 * brush, its bounds and its transform values. ViewPortInfo reads the bounds and transform methods,
 * and the material setters replace either the whole material or only its brush.
 */
using SOLLALIX.Model_Const;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Media;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
    public class Raw3DGeometry : Raw3DElement
    {
        private const string Name = "Raw3DGeometry";

        #region properties
        /// <summary>
        /// Both image properties read the brush of the front material. They throw when the material
        /// is not a DiffuseMaterial, because the cast then gives null.
        /// </summary>
        public ImageBrush fwFaceImage
        {
            get { return fwMaterial.Brush as ImageBrush; }
            internal set { fwMaterial.Brush = value; }
        }
        /// <summary>
        /// Face материал лицевой поверхности
        /// </summary>
        public DiffuseMaterial fwMaterial
        {
            set { fwGeometry3D.Material = value; }
            get { return fwGeometry3D.Material as DiffuseMaterial; }
        }

        /// <summary>
        /// Back материал обратной стороны поверхности
        /// </summary>
        public DiffuseMaterial fwBackMaterial
        {
            set { fwGeometry3D.BackMaterial = value; }
            get { return fwGeometry3D.BackMaterial as DiffuseMaterial; }
        }
        internal ImageBrush fwImage
        {
            get { return fwMaterial.Brush as ImageBrush; }
            set { fwMaterial.Brush = value; }
        }
        public GeometryModel3D fwGeometry3D
        {
            get { return fwModel3D as GeometryModel3D; }
        }

        /// <summary>
        /// These are the bounds of the mesh itself, without the model's transform, so moving or
        /// scaling the model does not change them.
        /// </summary>
        private Rect3D fwBounds {
            get { return fwGeometry3D.Geometry.Bounds; }
        }

        public RawImageSequence ndImageSequence
        { get; private set; }
        #endregion

        /// <summary>
        /// Returns true even when there is no transform group; otherwise it resets each part that
        /// exists.
        /// </summary>
        public bool ResetTransform()
        {
            if (!(fwModel3D.Transform is Transform3DGroup))
                return true;
            ndTranslate3D?.Reset();
            ndScale3D?.Reset();
            ndRotate3D?.Reset();

            return true;
        }
        public byte[] ParseByte()
        {
            return GearWpfImaging.ParseByte(fwFaceImage);
        }
        #region Bounds size offset rotate
        /// <summary>
        /// Gives the minimum corner of the bounds.
        /// </summary>
        public RawPoint3D Position()
        {
            return new RawPoint3D(fwBounds.X, fwBounds.Y, fwBounds.Z);
        }
        public RawPoint3D Size()
        {
            return new RawPoint3D(fwBounds.SizeX, fwBounds.SizeY, fwBounds.SizeZ);
        }

        public RawPoint3D Translate()
        {
            return new RawPoint3D(fwTranslate.OffsetX, fwTranslate.OffsetY, fwTranslate.OffsetZ);
        }
        public RawPoint3D Scale()
        {
            return new RawPoint3D(fwScale.ScaleX, fwScale.ScaleY, fwScale.ScaleZ);
        }

        public RawPoint3D RotateAxis()
        {
            return new RawPoint3D(fwRotate.Axis);
        }
        public double RotateAngle()
        {
            return fwRotate.Angle;
        }
        #endregion

        /// <summary>
        /// Each call builds a new sequence tied to this geometry.
        /// </summary>
        public bool CreateImageSequence()
        {
            ndImageSequence = new RawImageSequence(this);
            return true;
        }

        #region Material
        /// <summary>
        /// Replaces the whole front material, so any image brush set earlier is dropped.
        /// </summary>
        public bool SetDiffuseMaterial(string parColor)
        {
            fwMaterial = GearWpf3D.CreateDiffuseColor(parColor);
            return true;
        }

        /// <summary>
        /// Replaces only the brush and keeps the existing material, which must already be a
        /// DiffuseMaterial.
        /// </summary>
        internal bool SetMatImage(ImageSource parSource)
        {
            fwImage = new ImageBrush(parSource);
            return true;
        }
        #endregion

        public Raw3DGeometry(GeometryModel3D parModel3D) : base(parModel3D) { }

        /// <summary>
        /// Closes the image sequence before the base releases the model.
        /// </summary>
        public override void Close()
        {
            ndImageSequence?.Close();
            base.Close();
        }
    }
}
