/*
 * Builds WPF transforms. CreateTransform returns a TransformGroup holding an identity scale, a
 * zero rotation and a zero translation, so the group changes nothing until its children are
 * altered. The single-transform helpers just construct the matching WPF type. A failure while
 * building the group is reported through GearPlatform.ShowException, and the method returns null.
 */
using System;
using System.Windows.Media;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public static class GearWpfTransform
    {
        private const string Name = nameof(GearWpfTransform);



        public static System.Windows.Media.TransformGroup CreateTransform()
        {
            System.Windows.Media.TransformGroup vrReturn;
            try
            {
                vrReturn = new System.Windows.Media.TransformGroup();
                // A TransformGroup applies its children in order. Here that means scale at index
                // 0, then rotation at index 1, then translation at index 2, so the translation is
                // never scaled or rotated.
                vrReturn.Children.Add(CreateScale(1, 1));
                vrReturn.Children.Add(CreateRotate(0));
                vrReturn.Children.Add(CreateTranslate());
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(CreateTransform));
            }
            return vrReturn;
        }

        internal static System.Windows.Media.ScaleTransform CreateScale(double parScaleX, double parScaleY)
        {
            return new System.Windows.Media.ScaleTransform(parScaleX, parScaleY);
        }

        internal static System.Windows.Media.RotateTransform CreateRotate(double parAngle)
        {
            // The angle is in degrees, clockwise, about the origin (0,0), because no center is
            // given.
            return new System.Windows.Media.RotateTransform(parAngle);
        }

        internal static TranslateTransform CreateTranslate()
        {
            return new TranslateTransform(0, 0);
        }

    }
}
