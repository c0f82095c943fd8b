/*
 * A dice face that reaches the screen, table file, table face and renderer through the
 * CommonInteract passed to Init, not by holding them itself. Init must run before any of these
 * properties is read, because each one goes through ndInteract. Close clears that link before the
 * base close.
 */
namespace HyperBook.Common {
    using SOLLALIX.Axis_Core;
    using SOLLALIX.Axis_Data;
    using SOLLALIX.Model_AppXml;
    using SOLLALIX.Platform_3D;
    using SOLLALIX.View_Control;

    public class CommonFace : DiceFace {
        /// <summary>
        /// Interact - ndInteract
        /// </summary>
        CommonInteract ndInteract { get; set; }

        protected LandScreen ndScreen { get { return ndInteract.ndScreen; } }

        protected TableFile ndTableFile { get { return ndInteract.ndTableFile; } }

        protected TableFace ndTableFace { get { return ndInteract.ndTableFace; } }

        protected DiceRender ndRender { get { return ndInteract.ndRender; } }


        public virtual bool ImgContent(BookNodeData parNodeData) { 
            return true; 
        }

        public virtual bool Init(CommonInteract parInteract) {
            ndInteract = parInteract;
            return true;
        }
        public CommonFace(RawXml parXml) : base(parXml) {
        }

        public override void Close() {
            ndInteract = null;
            base.Close();
        }
    }
}
