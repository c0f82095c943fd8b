/*
 * Wraps a WPF Transform3DGroup that holds a scale, a translate and a rotate transform as three
 * typed helpers, so callers can read, set, animate and reset each part on its own.
 * Sector3DTransform takes the group with scale at child 0, translate at 1 and rotate at 2, and
 * builds a Raw3DScale, Raw3DTranslate and Raw3DRotate on those children. Each helper keeps its
 * child through the shared Raw3DTransform base and casts it back to its concrete type on every
 * access. The helpers write straight into the live WPF objects, so a change shows at once wherever
 * the group is attached. Close releases the helpers and the group, and any member used afterwards
 * throws NullReferenceException.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;

using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Platform_3D
{
    //|------------------------------------------------------------------------------
    //| Class SECTOR TRANSFORM 3D:
    //|------------------------------------------------------------------------------
    public class Sector3DTransform
    {
        //|--------------------------------------------------------------------------
        //| Constants:
        //|--------------------------------------------------------------------------
        private const string Name = "Sector3DTransform";
        //|
        private const int c_scale     = 0;
        /// <summary>
        /// Transform3DGroup applies its children in collection order. With these indexes a point is
        /// scaled first, then offset, then rotated about the origin of the parent space, so
        /// changing an index changes the result and not just the lookup.
        /// </summary>
        private const int c_translate = 1;
        private const int c_rotate    = 2;
        //|--------------------------------------------------------------------------
        //| FIELDS:
        //|--------------------------------------------------------------------------
        internal Transform3DGroup fwTransform3D { get; private set; }
        //|--------------------------------------------------------------------------
        //| PROPERTIES:
        //|--------------------------------------------------------------------------
        public Raw3DScale ndScale3D { get; private set; }
        //
        public Raw3DTranslate ndTranslate3D { get; private set; }
        //
        public Raw3DRotate ndRotate3D { get; private set; }
        //|--------------------------------------------------------------------------
        //| CONSTRUCTOR
        //|--------------------------------------------------------------------------
        internal Sector3DTransform(Transform3DGroup parTransform3D)
        {
            // The group must already hold at least three children in scale, translate, rotate
            // order. An index past the end throws ArgumentOutOfRangeException here. A child of the
            // wrong type passes this step and fails only later.
            fwTransform3D = parTransform3D;
            // Each helper's Transform3D constructor casts with as. A mismatched child therefore
            // becomes a null reference, and the first property read or write on that helper throws
            // NullReferenceException.
            ndScale3D = new Raw3DScale(fwTransform3D.Children[c_scale]);
            ndTranslate3D = new Raw3DTranslate(fwTransform3D.Children[c_translate]);
            ndRotate3D = new Raw3DRotate(fwTransform3D.Children[c_rotate]);
        }
        //
        internal Sector3DTransform() : 
            this(GearWpf3D.CreateFaceTransform(new RawPoint3D(0.0, 0.0, 0.0), new RawPoint3D(0.0, 1.0, 0.0), 0.0))
        {

        }
        //
        public virtual void Close()
        {
            // Each helper's Close drops only its own reference. The null-conditional calls let
            // Close run twice without throwing, and nulling the properties makes later use throw
            // at once instead of touching a detached group.
            this.ndScale3D?.Close();
            this.ndScale3D = null;
            this.ndTranslate3D?.Close();
            this.ndTranslate3D = null;
            this.ndRotate3D?.Close();
            this.ndRotate3D = null;
            this.fwTransform3D = null;
        }
    }

    //|------------------------------------------------------------------------------
    //| Class TRASLATE TRANCE 3D:
    //|------------------------------------------------------------------------------
    public class Raw3DTranslate : Raw3DTransform
    {
        //|--------------------------------------------------------------------------
        //| Constants:
        //|--------------------------------------------------------------------------
        private const string Name = "Raw3DTranslate";
        //|--------------------------------------------------------------------------
        //| FIELDS:
        //|--------------------------------------------------------------------------
        private TranslateTransform3D fwTranslate3D 
        {
            // This is recomputed from the base reference on each access. It is null after Close or
            // when the wrapped transform is not a TranslateTransform3D, and every member below
            // then throws NullReferenceException.
            get { return fwTransform3D as TranslateTransform3D; }
        }
        //|--------------------------------------------------------------------------
        //| PROPERTIES:
        //|--------------------------------------------------------------------------
        public double atOffsetX
        {
            get { return fwTranslate3D.OffsetX; }
            // This sets the local value of the dependency property. While an animation started
            // through AnimationX applies, WPF shows the animated value instead, so this write
            // becomes visible only once that animation is removed.
            set { fwTranslate3D.OffsetX = value; }
        }
        //
        public double atOffsetY
        {
            get { return fwTranslate3D.OffsetY; }
            set { fwTranslate3D.OffsetY = value; }
        }
        //
        public double atOffsetZ
        {
            get { return fwTranslate3D.OffsetZ; }
            set { fwTranslate3D.OffsetZ = value; }
        }
        //|--------------------------------------------------------------------------
        //| METHODS:
        //|--------------------------------------------------------------------------
        internal bool AnimationX(DoubleAnimation parAnimation, HandoffBehavior parHandOff)
        {
            // HandoffBehavior.SnapshotAndReplace stops the animation running on OffsetX and starts
            // this one from the current value. Compose adds this one so both run together.
            return this.BeginAnimation(TranslateTransform3D.OffsetXProperty, parAnimation, parHandOff);
        }
        //
        internal bool AnimationY(DoubleAnimation parAnimation, HandoffBehavior parHandOff)
        {
            return this.BeginAnimation(TranslateTransform3D.OffsetYProperty, parAnimation, parHandOff);
        }
        //
        internal bool AnimationZ(DoubleAnimation parAnimation, HandoffBehavior parHandOff)
        {
            return this.BeginAnimation(TranslateTransform3D.OffsetZProperty, parAnimation, parHandOff);
        }
        //
        private bool BeginAnimation(DependencyProperty parProperty, DoubleAnimation parAnimation, HandoffBehavior parHandOff)
        {
            // Always reports true. A failure inside WPF reaches the caller as an exception, not as
            // a false result.
            this.fwTranslate3D.BeginAnimation(parProperty, parAnimation, parHandOff);
            return true;
        }
        //
        internal bool EndAnimationX()
        {
            return this.EndAnimation(TranslateTransform3D.OffsetXProperty);
        }
        //
        internal bool EndAnimationY()
        {
            return this.EndAnimation(TranslateTransform3D.OffsetYProperty);
        }
        //
        internal bool EndAnimationZ()
        {
            return this.EndAnimation(TranslateTransform3D.OffsetZProperty);
        }
        //
        private bool EndAnimation(DependencyProperty parProperty)
        {
            // A null timeline removes every animation on the property. The offset then reverts to
            // its local or base value rather than staying at the last animated value.
            this.fwTranslate3D.BeginAnimation(parProperty, null);
            return true;
        }
        //
        public RawPoint3D OffSet3D()
        {
            // Reads the current effective offsets, so during an animation the point holds the
            // animated values of this moment. The point is built from plain doubles, and later
            // edits to it do not move the transform.
            RawPoint3D retOffset3D = new RawPoint3D(fwTranslate3D.OffsetX, fwTranslate3D.OffsetY, fwTranslate3D.OffsetZ);
            return retOffset3D;
        }
        //|--------------------------------------------------------------------------
        //| MEMBER ROUTINE:
        //|--------------------------------------------------------------------------
        internal void Reset()
        {
            // Zero offsets make the translate an identity. Reset does not end running animations,
            // so an animated axis keeps showing its animated value until EndAnimationX, Y or Z is
            // called.
            this.atOffsetX = 0;
            this.atOffsetY = 0;
            this.atOffsetZ = 0;
        }
        //|--------------------------------------------------------------------------
        //| CONSTRUCTOR:
        //|--------------------------------------------------------------------------
        internal Raw3DTranslate(Transform3D parTransform3D) : this(parTransform3D as TranslateTransform3D)
        {

        }
        //
        internal Raw3DTranslate(TranslateTransform3D parTransform3D) : base(parTransform3D)
        {

        }
    }

    //|------------------------------------------------------------------------------
    //| Class ROTATE TRANSFORM 3D:
    //|------------------------------------------------------------------------------
    public class Raw3DRotate : Raw3DTransform
    {
        //|--------------------------------------------------------------------------
        //| Constants:
        //|--------------------------------------------------------------------------
        private const string Name = "Raw3DRotate";
        //|--------------------------------------------------------------------------
        //| FIELDS:
        //|--------------------------------------------------------------------------
        private RotateTransform3D fwRotate3D
        {
            // Null when the wrapped transform is not a RotateTransform3D or after Close;
            // fwRotationAxis then throws NullReferenceException.
            get { return fwTransform3D as RotateTransform3D; }
        }
        //|--------------------------------------------------------------------------
        //| PROPERTIES:
        //|--------------------------------------------------------------------------
        internal RawPoint3D Axis
        {
            // Builds a new RawPoint3D from the current axis vector each time; edits to the result
            // do not rotate anything.
            get { return new RawPoint3D(this.fwRotationAxis.Axis); }
        }
        //
        public double atAngle
        {
            // Returns the effective angle in degrees. While AnimationAngle runs, this is the
            // animated value, not the last value set here.
            get { return  this.fwRotationAxis.Angle; }
            set { this.fwRotationAxis.Angle = value; }
        }
        //
        private AxisAngleRotation3D fwRotationAxis
        {
            // Only an AxisAngleRotation3D is handled. With any other Rotation3D, such as a
            // quaternion rotation, this yields null, and Axis, atAngle, Reset and the animation
            // methods throw NullReferenceException.
            get { return (this.fwRotate3D.Rotation as AxisAngleRotation3D); }
        }
        //|--------------------------------------------------------------------------
        //| METHODS:
        //|--------------------------------------------------------------------------
        internal bool EndAnimationAngle()
        {
            return this.EndAnimation(AxisAngleRotation3D.AngleProperty);
        }
        //
        private bool EndAnimation(DependencyProperty parProperty)
        {
            // Removes the animation on the rotation object, which AnimationAngle animates.
            this.fwRotationAxis.BeginAnimation(parProperty, null);
            return true;
        }
        //
        internal void AnimationAngle(DoubleAnimation parAngle, HandoffBehavior parHandoff)
        {
            // Angle and Axis belong to the rotation object inside the RotateTransform3D, so both
            // animations start on fwRotationAxis. With Compose the new timeline runs alongside one
            // already on the angle.
            this.fwRotationAxis.BeginAnimation(AxisAngleRotation3D.AngleProperty, parAngle, parHandoff);
        }
        //
        internal void AnimationAxis(Vector3DAnimation parAxis, HandoffBehavior parHandoff)
        {
            // Vector3DAnimation interpolates the axis component by component, so the axis passes
            // through intermediate directions while it runs.
            this.fwRotationAxis.BeginAnimation(AxisAngleRotation3D.AxisProperty, parAxis, parHandoff);
        }
        //|--------------------------------------------------------------------------
        //| CONSTRUCTOR:
        //|--------------------------------------------------------------------------
        internal Raw3DRotate(Transform3D parTransform3D) : this(parTransform3D as RotateTransform3D)
        { 
        
        }
        //
        internal Raw3DRotate(RotateTransform3D parTransform3D) : base(parTransform3D)
        {
            
        }
        //|--------------------------------------------------------------------------
        //| MEMBER ROUTINE:
        //|--------------------------------------------------------------------------
        internal void Reset()
        {
            // Axis (0, 1, 0) with angle 0 is an identity rotation. Neither write removes a running
            // animation, and an active animation still masks the value.
            this.fwRotationAxis.Axis = new Vector3D(0, 1, 0);
            this.atAngle = 0;
        }
    }

    //|------------------------------------------------------------------------------
    //| Class SCALING TRANSFORM 3D:
    //|------------------------------------------------------------------------------
    public class Raw3DScale : Raw3DTransform
    {
        //|--------------------------------------------------------------------------
        //| Constants:
        //|--------------------------------------------------------------------------
        private const string Name = "Raw3DScale";
        //|--------------------------------------------------------------------------
        //| FIELDS:
        //|--------------------------------------------------------------------------
        private ScaleTransform3D fwScale3D
        {
            get { return fwTransform3D as ScaleTransform3D; }
        }
        //|--------------------------------------------------------------------------
        //| PROPERTIES:
        //|--------------------------------------------------------------------------
        public double atScaleX
        {
            get { return fwScale3D.ScaleX; }
            set { fwScale3D.ScaleX = value; }
        }
        //
        public double atScaleY
        {
            get { return fwScale3D.ScaleY; }
            set { fwScale3D.ScaleY = value; }
        }
        //
        public double atScaleZ
        {
            get { return fwScale3D.ScaleZ; }
            set { fwScale3D.ScaleZ = value; }
        }
        //|--------------------------------------------------------------------------
        //| METHODS:
        //|--------------------------------------------------------------------------
        internal void Reset()
        {
            // Scale factors of 1.0 on every axis form the identity. A factor of 0 would flatten
            // the model, so the neutral value here is 1.0, unlike the translate's 0.
            this.atScaleX = 1.0;
            this.atScaleY = 1.0;
            this.atScaleZ = 1.0;
        }
        //|--------------------------------------------------------------------------
        //| CONSTRUCTOR:
        //|--------------------------------------------------------------------------
        internal Raw3DScale(Transform3D parTransform3D) : this (parTransform3D as ScaleTransform3D)
        {
            
        }
        //
        internal Raw3DScale(ScaleTransform3D parTransform3D) : base(parTransform3D)
        {

        }
    }

    //|------------------------------------------------------------------------------
    //| Class RAW TRANSFORM 3D:
    //|------------------------------------------------------------------------------
    public class Raw3DTransform
    {
        //|--------------------------------------------------------------------------
        //| Constants:
        //|--------------------------------------------------------------------------
        private const string Name = "Raw3DTransform";
        //|--------------------------------------------------------------------------
        //| FIELDS:
        //|--------------------------------------------------------------------------
        protected Transform3D fwTransform3D { get; private set; }
        //|--------------------------------------------------------------------------
        //| CONSTRUCTOR:
        //|--------------------------------------------------------------------------
        internal Raw3DTransform(Transform3D parTransform3D)
        {
            // Holds the child as a general Transform3D, and each subclass casts it back to its own
            // type on access. A null or mismatched argument is accepted here and fails only at
            // first use.
            this.fwTransform3D = parTransform3D;
        }
        //
        internal virtual void Close()
        {
            // After this every subclass accessor yields null, so any later property or animation
            // call throws NullReferenceException.
            this.fwTransform3D = null;
        }
    }
}
