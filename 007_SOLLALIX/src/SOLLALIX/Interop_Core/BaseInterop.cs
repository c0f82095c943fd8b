/*
 * A base for interop wrappers that take a DiceFlat and a RawProgressAsync at construction. Derived
 * classes reach the renderer through the flat, and their errors go through ShowException to the
 * flat. Close awaits GearAsync.WaitT with null and stores what comes back in both references.
 */
using SOLLALIX.Model_Command;
using SOLLALIX.View_Control;
using SOLLALIX.Axis_Flatland;
using System;
using System.Threading.Tasks;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Interop_Core
{
    public class BaseInterop
    {
        private const string Name = "BaseInterop";

        /// <summary>
        /// The renderer is read again on each access, so it follows whatever renderer the flat
        /// holds at that moment.
        /// </summary>
        protected DiceRender ndRender { get { return ndFlat.ndRender; } }
        private DiceFlat ndFlat { get; set; }
        protected RawProgressAsync ndProgressAsync { get; private set; }

        // --------------------
        public virtual void ShowException(Exception parErr, string parClass, string parMethod)
        { ShowException(parErr, parClass, parMethod, ""); }
        /// <summary>
        /// The three-argument overload forwards an empty extra-info string to this one.
        /// </summary>
        public virtual void ShowException(Exception parErr, string parClass, string parMethod, string parExtraInfo)
        { ndFlat.ShowException(parErr, parClass, parMethod, parExtraInfo); }

        // --------------------
        public BaseInterop(DiceFlat parFlat, RawProgressAsync parProgressAsync)
        {
            ndFlat = parFlat;
            ndProgressAsync = parProgressAsync;
        }

        public virtual async Task Close()
        {
            ndFlat = await GearAsync.WaitT<DiceFlat>(null);
            ndProgressAsync = await GearAsync.WaitT<RawProgressAsync>(null);
        }
    }
}
