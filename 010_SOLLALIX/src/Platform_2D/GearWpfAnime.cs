/*
 * Builds WPF animation objects. CreateDoubleAnim makes a DoubleAnimation that runs to a target
 * value, with a delay and a duration given in milliseconds. The storyboard helpers fill a
 * Storyboard with a chosen number of empty DoubleAnimation children. FPS turns a frame rate into a
 * frame interval in whole milliseconds. If CreateDoubleAnim fails to build its animation, it
 * reports the exception through GearPlatform.ShowException and returns null.
 */
using System;
using System.Windows.Media.Animation;
using SOLLALIX.Model_Core;
using SOLLALIX.Platform_Core;

namespace SOLLALIX.Platform_2D
{
    public static class GearWpfAnime
    {
        private const string Name = nameof(GearWpfAnime);


        /// <summary>
        /// These are frame intervals in milliseconds and match FPS: 1000 / 24 = 41.67, truncated to
        /// 41, and 1000 / 30 = 33.3, truncated to 33.
        /// </summary>
        public const int c_fps_24 = 41;
        public const int c_fps_30 = 33;


        #region Double-Animation
        /// <summary>Create anime Double</summary>
        public static DoubleAnimation CreateDoubleAnim(double parTo, double parBeginTime, double parAnimTime)
        {
            DoubleAnimation vrReturn;

            try
            {
                // HoldEnd keeps the final value after the animation ends. IsAdditive is true only
                // when there is a start delay, so a delayed animation adds its output to the
                // property's base value instead of replacing it. With no delay, the value is set
                // outright.
                vrReturn = new DoubleAnimation(parTo, TimeSpan.FromMilliseconds(parAnimTime), FillBehavior.HoldEnd)
                {
                    BeginTime = TimeSpan.FromMilliseconds(parBeginTime),
                    IsAdditive = (parBeginTime > 0),
                };
            }
            catch (Exception e)
            {
                vrReturn = null;
                GearPlatform.ShowException(e, Name, nameof(CreateDoubleAnim));
            }

            return vrReturn;
        }

        #endregion Double-Animation

        #region Storyboard
        /// <summary>create Storyboard</summary>
        internal static Storyboard CreateTransform(int parAnimeCount)
        {
            return CreateDoubleAnime(new Storyboard(), parAnimeCount);
        }

        /// <summary>create Storyboard</summary>
        internal static Storyboard CreateDoubleAnime(Storyboard parStoryboard, int parAnimeCount)
        {
            // A count of zero or less adds nothing and returns the storyboard unchanged.
            for (int i = 0; i < parAnimeCount; i++)
            {
                // Each child has no From, To, Duration or target set.
                parStoryboard.Children.Add(new DoubleAnimation());
            }
            return parStoryboard;
        } 
        #endregion Storyboard

        public static int FPS(int parFramesPerSec)
        {
            // Integer division truncates the interval, so FPS(24) is 41. A frame rate of 0 throws
            // DivideByZeroException, which is not caught here.
            return 1000 / parFramesPerSec;
        } 


    }
}
