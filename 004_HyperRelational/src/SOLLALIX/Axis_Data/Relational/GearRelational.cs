/*
 * Declares a static class with no members besides its private Name constant.
 */
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Core;
using HyperRelational;

namespace SOLLALIX.Axis_Data.Relational;
internal static class GearRelational{
	private const string Name = "GearRelational";
}
