/*
 * Defines an asynchronous callback type taking a RawProgressAsync command and returning
 * Task<Boolean>.
 */
using SD = System.Diagnostics;
using System;
using System.Threading.Tasks;
using ST = System.Threading;

using SOLLALIX.Model_Command;

namespace SOLLALIX.View_Const
{
    public delegate Task<Boolean> ActionProgress(RawProgressAsync parCommand);
}
