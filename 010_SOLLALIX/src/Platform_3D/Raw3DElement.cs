/*
 * Wraps a WPF Model3D and exposes the scale, translate and rotate parts of its Transform3DGroup.
 * Sector3DTransform holds that group, and CreateTransform swaps in a new group and assigns it to
 * the model so that both refer to the same object. Subclasses reach the wrapped model through
 * fwModel3D.
 */
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace SOLLALIX.Platform_3D
{
    public class Raw3DElement
    {
        private const string Name = "Raw3DElement";

        #region properties
        /// <summary>
        /// Shared with subclasses and containers, which add this model to their groups; it is null
        /// after Close.
        /// </summary>
        protected internal Model3D fwModel3D;

        /// <summary>
        /// The scale, translate and rotate getters find their part inside the model's
        /// Transform3DGroup. fwTransform3D is null when the model's transform is of another kind.
        /// </summary>
        public ScaleTransform3D fwScale
        {
            get { return GearWpf3D.Scale(fwTransform3D); }
		}
		internal TranslateTransform3D fwTranslate
        {
            get { return GearWpf3D.Translate(fwTransform3D); }
        }
        public AxisAngleRotation3D fwRotate
        {
            get { return GearWpf3D.Rotate(fwTransform3D).Rotation as AxisAngleRotation3D; }
        }
        private Transform3DGroup fwTransform3D
        {
            get { return fwModel3D.Transform as Transform3DGroup; }
		}
        /// <summary>
        /// Each offset reads or writes the translate transform directly, so a change moves the
        /// model at once.
        /// </summary>
        public double atOffsetX {
            get { return fwTranslate.OffsetX; }
            set { fwTranslate.OffsetX = value;  }
        }
        public double atOffsetY {
            get { return fwTranslate.OffsetY; }
            set { fwTranslate.OffsetY = value; }
        }
        public double atOffsetZ {
            get { return fwTranslate.OffsetZ; }
            set { fwTranslate.OffsetZ = value; }
        }
        /// <summary>
        /// Keeps its default when the model is neither a GeometryModel3D nor a Model3DGroup, for
        /// example a Light.
        /// </summary>
        internal EnumElement3D atType
        { get; private set; }
        #endregion

        #region save load

        public string XamlSave()
        {
            return GearWpfMarkup.XamlSave(fwModel3D);
        }

        #endregion
        /// <summary>
        /// Трансформирование
        /// </summary>
        public Sector3DTransform scTransform3D
        { get; private set; }
        public Raw3DScale ndScale3D
        {
            get { return scTransform3D.ndScale3D; }
        }
        public Raw3DRotate ndRotate3D
        {
            get { return scTransform3D.ndRotate3D; }
        }
        public Raw3DTranslate ndTranslate3D { get { return scTransform3D.ndTranslate3D; } }
        /// <summary>
        /// Builds a group from the offset, axis and angle, then installs it through the private
        /// overload.
        /// </summary>
        internal bool CreateTransform(RawPoint3D parOffset, RawPoint3D parAxis, double parAngle)
        {
            bool f = false;
            try
            {
                Transform3DGroup fwTransform3D = GearWpf3D.CreateFaceTransform(parOffset, parAxis, parAngle);
                f = CreateTransform(new Sector3DTransform(fwTransform3D));
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "CreateTransform");
            }
            return f;
        }
        internal bool CreateTransform()
        {
            return CreateTransform(new Sector3DTransform());
        }
        /// <summary>
        /// Stores the sector before assigning its group to the model, so the nd accessors and the
        /// rendered transform both point to the same group.
        /// </summary>
        private bool CreateTransform(Sector3DTransform parTransform)
        {
            bool f = false;
            try
            {
                scTransform3D = parTransform;
                fwModel3D.Transform = scTransform3D.fwTransform3D;
                f = true;
            }
            catch (Exception x)
            {
                GearPlatform.ShowException(x, Name, "CreateTransform");
            }
            return f;
        }

        public Raw3DElement(Model3D parModel3D)
        {
            fwModel3D = parModel3D;

            if (fwModel3D is GeometryModel3D)
            {
                atType = EnumElement3D.GeometryModel3D;
            }
            else if (fwModel3D is Model3DGroup)
            {
                atType = EnumElement3D.Model3DGroup;
            }

            // Only an existing Transform3DGroup is adopted. Any other transform leaves
            // scTransform3D null, and ndScale3D, ndRotate3D and ndTranslate3D then throw.
            if (fwModel3D.Transform is Transform3DGroup fwTransform3D)
            {
                scTransform3D = new Sector3DTransform(fwTransform3D);
            }

        }

        /// <summary>
        /// Releases the transform sector and drops the model reference.
        /// </summary>
        public virtual void Close()
        {
            scTransform3D?.Close();
            scTransform3D = null;
            fwModel3D = null;
        }
    }
}
