/*
 * Drives a storyboard whose children are double animations for scale X/Y, rotation and move X/Y,
 * addressed by fixed child positions. Each getter wraps the child at that position in a fresh
 * RawAnimeDouble, so all state lives in the storyboard's timelines, not in the wrappers. The bulk
 * setters walk ArrayNode and push one timing or repeat setting to every child. SetMove and
 * SetScale write From/To on the position-named children. AddAnimeDouble appends one animation per
 * property path, names it after the element and the path's last segment, and binds it to the
 * element object directly. The public calls report exceptions through ShowException and return
 * false instead of throwing.
 */
using System;
using System.Windows.Media.Animation;

namespace SOLLALIX.Platform_2D
{
    public class RawAnimeTransform : RawStoryboard
    {
        private const string Name = "RawAnimeTransform";

        /// <summary>
        /// Positions in Children: these names only fit when the children were added as scale X,
        /// scale Y, rotate, move X, move Y in that order; with fewer children the higher positions
        /// throw out of range.
        /// </summary>
        private const int c_scalex = 0;
        private const int c_scaley = 1;
        private const int c_rotate = 2;
        private const int c_movex = 3;
        private const int c_movey = 4;

        //==== Property
        public RawAnimeDouble this[int index]
        {
            // A new wrapper is built on every read, so two reads of the same child are different
            // objects.
            get { return (Parse(fwStoryboard.Children[index])); }
        }
        public RawAnimeDouble ndScaleX
        {
            get { return (this[c_scalex]); }
        }
        public RawAnimeDouble ndScaleY
        {
            get { return (this[c_scaley]); }
        }
        public RawAnimeDouble ndRotate
        {
            get { return (this[c_rotate]); }
        }
        public RawAnimeDouble ndMoveX
        {
            get { return (this[c_movex]); }
        }
        public RawAnimeDouble ndMoveY
        {
            get { return (this[c_movey]); }
        }
        //==== Method
        public bool SetSecond(int parSecond)
        {
            bool blResult = false;
            try
            {
                // With no children the loop never runs and blResult stays false, so an empty
                // storyboard reports failure here.
                foreach (RawAnimeDouble itemRead in ArrayNode())
                {
                    // The assignment inside the condition keeps the latest child's result and
                    // stops at the first child that returns false.
                    if (!(blResult = itemRead.SetSecond(parSecond)))
                        break;
                }
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetSecond");
            }
            return (blResult);
        }
        public bool SetMiliSecs(int parMiliSecs)
        {
            bool blResult = false;
            try
            {
                foreach (RawAnimeDouble itemRead in ArrayNode())
                {
                    if (!(blResult = itemRead.SetMiliSecond(parMiliSecs)))
                        break;
                }
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetMiliSecs");
            }
            return (blResult);
        }
        public bool SetDuration(int parSecond, int parMiliSecs)
        {
            bool blResult = false;
            try
            {
                foreach (RawAnimeDouble itemRead in ArrayNode())
                {
                    if (!(blResult = itemRead.SetDuration(parSecond, parMiliSecs)))
                        break;
                }
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetDuration");
            }
            return (blResult);
        }
        public bool SetDuration(int parHour, int parMinute, int parSecond, int parMiliSecs)
        {
            bool blResult = false;
            try
            {
                foreach (RawAnimeDouble itemRead in ArrayNode())
                {
                    if (!(blResult = itemRead.SetDuration(parHour, parMinute, parSecond, parMiliSecs)))
                        break;
                }
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetDuration");
            }
            return (blResult);
        }
        public bool SetReverse(bool parReverse)
        {
            bool blResult = false;
            try
            {
                foreach (RawAnimeDouble itemRead in ArrayNode())
                {
                    itemRead.atReverse = parReverse;
                }
                // Unlike the duration setters, an empty storyboard returns true here because the
                // flag is set after the loop.
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetReverse");
            }
            return (blResult);
        }
        public bool SetRepeat(bool parForever)
        {
            bool blResult = false;
            try
            {
                foreach (RawAnimeDouble itemRead in ArrayNode())
                {
                    // Each child gets its own RepeatBehavior: true sets Forever, false sets a
                    // count of one.
                    itemRead.Repeat(parForever);
                }
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetRepeat");
            }
            return (blResult);
        }
        public bool SetRepeat(double parRepeat)
        {
            bool blResult = false;
            try
            {
                foreach (RawAnimeDouble itemRead in ArrayNode())
                {
                    // RepeatBehavior's range check on the count fires here for the first child and
                    // is caught below.
                    itemRead.Repeat(parRepeat);
                }
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetRepeat");
            }
            return (blResult);
        }
        public bool SetMove(double parFromX, double parToX, double parFromY, double parToY)
        {
            bool blResult = false;
            try
            {
                // Writes go straight to children 3 and 4; if 4 is missing the index throws after
                // move X has already changed.
                ndMoveX.atFrom = parFromX;
                ndMoveX.atTo = parToX;
                ndMoveY.atFrom = parFromY;
                ndMoveY.atTo = parToY;
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetMove");
            }
            return (blResult);
        }
        public bool SetScale(double parFromX, double parToX, double parFromY, double parToY)
        {
            bool blResult = false;
            try
            {
                // Same partial-write case as SetMove, on children 0 and 1.
                ndScaleX.atFrom = parFromX;
                ndScaleX.atTo = parToX;
                ndScaleY.atFrom = parFromY;
                ndScaleY.atTo = parToY;
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "SetScale");
            }
            return (blResult);
        }
        internal RawAnimeDouble[] ArrayNode()
        {
            int intIndex = -1;
            RawAnimeDouble[] aaRaw;
            try
            {
                // Sized from Count before the loop; the pre-increment from -1 fills positions 0 to
                // Count-1.
                aaRaw = new RawAnimeDouble[fwStoryboard.Children.Count];
                foreach (Timeline itemRead in fwStoryboard.Children)
                {
                    aaRaw[++intIndex] = Parse(itemRead);
                }
            }
            catch (Exception e_x)
            {
                // On failure the caller receives null, and its foreach over null then throws
                // inside the caller's own try.
                aaRaw = null;
                Platform_Core.GearPlatform.ShowException(e_x, Name, "ArrayNode");
            }
            return (aaRaw);
        }
        internal RawAnimation Animation(string parName)
        {
            RawAnimation aResult = null;
            try
            {
                foreach (RawAnimation itemRead in ArrayNode())
                {
                    // Exact, case-sensitive comparison; the first matching child is returned.
                    if (itemRead.atName.Equals(parName))
                    {
                        aResult = itemRead;
                        break;
                    }
                }
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "Animation");
            }
            return (aResult);
        }
        internal bool AddAnimeDouble(RawElement parElement, string[] parPropertyPath)
        {
            bool blResult = false;
            try
            {
                // Remember the last existing position so the new children, appended after it, are
                // reached by pre-increment starting at the old Count.
                int intIndex = fwStoryboard.Children.Count - 1;
                // The loop below indexes the storyboard as though this call appended one animation
                // per path to the end of Children.
                GearWpfAnime.CreateDoubleAnime(fwStoryboard, parPropertyPath.Length);
                string[] arSegment;
                RawAnimeDouble itemAnime;
                foreach (string itemRead in parPropertyPath)
                {
                    itemAnime = this[++intIndex];
                    // Example: "(UIElement.RenderTransform).Children[0].ScaleX" splits into
                    // UIElement, RenderTransform, Children, 0, ScaleX, with empty pieces dropped.
                    arSegment = itemRead.Split(new char[] { '.', '(', ')', '[', ']' },
                        StringSplitOptions.RemoveEmptyEntries);
                    // Only the last segment is kept, so an element named Box gets Box_ScaleX; two
                    // paths ending in the same segment give equal names, and Animation(name) then
                    // finds only the first.
                    itemAnime.atName = string.Format("{0}_{1}",
                        parElement.atName, arSegment[arSegment.Length - 1]);
                    // Targets the element object itself rather than a name, so no name lookup is
                    // needed when the storyboard begins.
                    Storyboard.SetTarget(itemAnime.fwAnimation, parElement.fwElement);
                    itemAnime.SetTargetPath(itemRead);
                }
                blResult = true;
            }
            catch (Exception e_x)
            {
                Platform_Core.GearPlatform.ShowException(e_x, Name, "AddAnimeDouble");
            }
            return (blResult);
        }
        //==== Constructor
        public RawAnimeTransform(string parName) : base(parName) { }
        #region ==== Private ====
        internal static RawAnimeDouble Parse(Timeline parAnime)
        {
            // A child that is not an AnimationTimeline yields a wrapper around null.
            return (new RawAnimeDouble(parAnime as AnimationTimeline));
        }
        #endregion
    }
}
