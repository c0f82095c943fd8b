/*
 * Exception whose text is the throw_object_found string-table entry, formatted with the given type
 * and name.
 */
using SOLLALIX.Model_Const;

namespace SOLLALIX.Model_Exception
{
    public class Error_Object_Found : NodeException
    {
        public Error_Object_Found(object parType, string parName) : base(EnumStringTable.throw_object_found, parType, parName) { }
    }
}
