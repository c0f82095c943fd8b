/*
 * Exception built from the throw_object_Implemented string-table entry, with the given type and
 * name as format arguments.
 */
using SOLLALIX.Model_Const;

namespace SOLLALIX.Model_Exception
{
    public class Error_Object_Implemented : NodeException
    {
        public Error_Object_Implemented(object parType, string parName) : base(EnumStringTable.throw_object_Implemented, parType, parName) { }
    }
}
