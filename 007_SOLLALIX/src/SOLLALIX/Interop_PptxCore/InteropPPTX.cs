using System.Threading.Tasks;
using SOLLALIX.Axis_Flatland;
using SOLLALIX.Interop_Core;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Xml;

namespace SOLLALIX.Interop_PptxCore
{
    /// <summary>
    /// A presentation reader: it opens a presentation of the import's origin and exports its
    /// slides. Each reader (Spire, PowerPoint) gives the work.
    /// </summary>
    public class InteropPPTX : BaseInterop
    {
        private const string Name = "InteropPPTX";

        public virtual Task<bool> InitAsync(SectorOrigin parOrigin) { return GearAsync.WaitBool(false); }
        public virtual Task<bool> OpenPresentation(string parFileName, bool parReadOnly) { return GearAsync.WaitBool(false); }
        public virtual Task<bool> ExportTransparent() { return GearAsync.WaitBool(false); }

        public InteropPPTX(DiceFlat parFlat, RawProgressAsync parProgressAsync) : base(parFlat, parProgressAsync) { }
    }
}
