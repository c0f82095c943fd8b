/*
 * Delegate signatures for progress messages and command handlers, synchronous returning bool or
 * asynchronous returning Task<bool>.
 */
using System.Threading.Tasks;

namespace SOLLALIX.Model_Command
{
  public delegate bool ActProgressMessage(string parMessage, double parValue);
  public delegate bool ActionAsyncComm(AsyncCommand parCommand);
  public delegate bool ActionEvent(DiceCommand   parCommand);
  public delegate Task<bool> ActionEventAsync(AsyncCommand parCommand);
}
