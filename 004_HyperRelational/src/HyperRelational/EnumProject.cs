/*
 * Names the project kinds as an enum whose first member, None, is the zero default value.
 */
using SOLLALIX.Model_Core;

namespace HyperRelational;
internal enum EnumProject {
	None,
	SollaLixApp,
	CSV,
	JSON,
	RDBMS,
	XLSX,
	XML
}
