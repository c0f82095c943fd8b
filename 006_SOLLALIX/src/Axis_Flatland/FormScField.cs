/*
 * Pairs a SectorField, passed to the base constructor, with a render; Close drops the render
 * reference before closing the base.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.View_Control;

namespace SOLLALIX.Axis_Flatland
{
    public class FormScField : SectorField
    {
        private const string Name = "FormScField";
        private DiceRender ndRender { get; set; }

        public FormScField(DiceRender parRender, SectorField parScField) : base(parScField)
        {
            ndRender = parRender;
        }

        public override void Close()
        {
            ndRender = null;

            base.Close();
        }
    }
}
