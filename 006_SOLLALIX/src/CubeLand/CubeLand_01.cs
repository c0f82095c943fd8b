/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace SOLLALIX.CubeLand
{
    class CubeLand_01
    {
        public CubeLand_01()
        {
        }
    }
}
