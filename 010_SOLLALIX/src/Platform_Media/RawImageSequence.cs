/*
 * Plays a frame-by-frame image animation on a 2D or 3D element. An internal constructor binds an
 * ImageSequence to the element's image and to one of the element's setters wrapped in an
 * ActionBrush. A RawAnimeInt named after the element holds the frame range, the repeat setting and
 * the duration. Callers load frames with LoadGif or LoadPng, set the range and timing with
 * SetAnimation, and then call BeginAnimation, which hands that RawAnimeInt to the sequence.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_3D;

namespace SOLLALIX.Platform_Media
{
    public class RawImageSequence
    {
        #region Implement

        private const string Name = "RawImageSequence";
        #endregion
        #region Property

        public string atName { get; set; }

        /// <summary>
        /// SetAnimation writes the from and to indices and the duration into this object, and
        /// BeginAnimation passes it to fwImageSeq.
        /// </summary>
        private RawAnimeInt ndAnime { get; set; }

        private ImageSequence fwImageSeq;
        #endregion
        #region Function 

        public async Task<bool> BeginAnimation() { return await fwImageSeq.BeginAnimation(ndAnime); }

        public bool StopAnimation()
        {
            fwImageSeq.StopAnimation();

            return true;
        }

        public bool LoadGif(string parFileName) { return fwImageSeq.LoadDecoder(GearWpfImaging.LoadGif(parFileName)); }

        public bool LoadPng(string[] parFileName) { return fwImageSeq.LoadPng(parFileName); }

        /// <summary>
        /// Covers the whole sequence, from 0 to fwImageSeq.ndCount - 1, read when this is called.
        /// With ndCount 0 the range is 0 to -1, which gives a duration of 0 ms.
        /// </summary>
        public bool SetAnimation(int parFrameRate, double parRepeat)
        {
            return SetAnimation(0, (fwImageSeq.ndCount - 1), parFrameRate, parRepeat);
        }

        public bool SetAnimation(int parFrameRate, bool parForever)
        {
            return SetAnimation(0, (fwImageSeq.ndCount - 1), parFrameRate, parForever);
        }

        /// <summary>
        /// Range and timing are applied only when ndAnime.Repeat returns true. Otherwise it returns
        /// false with the previous range kept; an exception is shown and also gives false.
        /// </summary>
        public bool SetAnimation(int parFrom, int parTo, int parFrameRate, double parRepeat)
        {
            bool l_Return = false;

            try
            {
                if (ndAnime.Repeat(parRepeat))
                {
                    l_Return = SetAnimation(parFrom, parTo, parFrameRate);
                }
            }
            catch (Exception l_Ex)
            {
                GearPlatform.ShowException(l_Ex, Name, "SetAnimation");
            }

            return l_Return;
        }

        public bool SetAnimation(int parFrom, int parTo, int parFrameRate, bool parForever)
        {
            bool l_Return = false;

            try
            {
                if (ndAnime.Repeat(parForever))
                {
                    l_Return = SetAnimation(parFrom, parTo, parFrameRate);
                }
            }
            catch (Exception l_Ex)
            {
                GearPlatform.ShowException(l_Ex, Name, "SetAnimation");
            }

            return l_Return;
        }

        private bool SetAnimation(int parFrom, int parTo, int parFrameRate)
        {
            bool l_Return = false;

            try
            {
                ndAnime.atFrom = parFrom;
                ndAnime.atTo = parTo;

                // Duration is frame count times whole milliseconds per frame, using integer
                // division. Frames 0 to 9 at 30 fps give 10 * (1000 / 30) = 330 ms. A rate of 0
                // throws after atFrom and atTo are already set, so the method reports the
                // exception and returns false.
                ndAnime.SetMiliSecond((parTo - parFrom + 1) * (1000 / parFrameRate));

                l_Return = true;

            }
            catch (Exception l_Ex)
            {
                GearPlatform.ShowException(l_Ex, Name, "SetAnimation");
            }

            return l_Return;
        }

        #endregion 
        #region C-Tors

        /// <summary>
        /// The 3D case names its animation anime_face rather than using an element name.
        /// </summary>
        internal RawImageSequence(Raw3DGeometry parElement3D) : this("face")
        {
            fwImageSeq = new ImageSequence(parElement3D.fwImage, new ActionBrush(parElement3D.SetMatImage));
        }

        internal RawImageSequence(RawScrollArea parElement) : this (parElement.atName)
        {
            fwImageSeq = new ImageSequence (parElement.fwBackImg, new ActionBrush (parElement.SetBackImage));
        }

        internal RawImageSequence(RawBorder parElement) : this (parElement.atName)
        {
            fwImageSeq = new ImageSequence (parElement.BackImage, new ActionBrush (parElement.SetBackImage));
        }
        
        internal RawImageSequence(RawPanel parElement) : this (parElement.atName)
        {
            fwImageSeq = new ImageSequence (parElement.fwBackImg, new ActionBrush (parElement.SetBackImage));
        }
        
        internal RawImageSequence(RawImage parElement) : this (parElement.atName)
        {
            fwImageSeq = new ImageSequence (parElement.fwSource, new ActionBrush (parElement.SetImage));
        }
        
        /// <summary>
        /// Every constructor chains here first, so ndAnime exists before fwImageSeq is built.
        /// </summary>
        private RawImageSequence (string parName)
        {
            ndAnime = new RawAnimeInt ("anime_" + parName);
        }
        #endregion 
        #region Destructor

        /// <summary>
        /// Stops playback before closing the sequence. The null checks let a second Close do
        /// nothing.
        /// </summary>
        internal virtual void Close ()
        {
            if (fwImageSeq != null)
            {
                fwImageSeq.StopAnimation ();
                fwImageSeq.Close ();
            }

            fwImageSeq = null;
            
            ndAnime?.Close ();
            ndAnime = null;
        }
        #endregion
    }
}
