/*
 * Exception for the cube layer. The internal constructor takes its message from the interaction
 * object's string table with the given arguments. The other constructors pass a message, arguments
 * or an inner exception to the base.
 */
using System;
using SOLLALIX.Cube_Const;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Cube_Exception
{
    public class CubeException : NodeException
    {
        internal CubeException(HyperCube.Scene.SollaLixInteract parHC4xinteract, hcStringTable parStringTable, params object[] parArgs) :
            this(parHC4xinteract.GetStringTable(parStringTable, parArgs)) { }

        public CubeException(string parMessage, params object[] parArgs) : base(parMessage, parArgs) { }

        public CubeException(string parMessage) : base(parMessage) { }

        public CubeException(string parMessage, Exception parErr) : base(parMessage, parErr) { }
    }
}
