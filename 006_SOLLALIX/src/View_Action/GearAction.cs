/*
 * Static helpers that forward commands to GearDispatcher and bind a target object's public methods
 * into a SectorDCommand as delegates keyed by method name. LoadDCommand<T> reads the Invoke
 * signature of delegate type T. It keeps each non-generic method of the target whose return type
 * and parameter count match and whose parameters pass CompareType in turn. Each kept method goes
 * to DCommAdd, which creates and stores the delegate. Errors go to GearViewCore.ShowException, and
 * the method then returns false.
 */
using System;
using System.Reflection;
using SOLLALIX.Model_Command;
using SOLLALIX.Markup_WPF;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.View_Core;

namespace SOLLALIX.View_Action
{
    public static class GearAction
    { 
        const string Name = "GearAction"; 

        public static bool BackgroundAction(Action parAction)
        {
            return GearDispatcher.BackgroundAction(parAction);
        }

        internal static void CommandSend(ActionEvent parActEvent, DiceCommand parCommand)
        {
            GearDispatcher.CommandSend(parActEvent, parCommand);
        }

        public static void CommandBackground(ActionEvent parActEvent, DiceCommand parCommand)
        {
            GearDispatcher.CommandBackground(parActEvent, parCommand);
        }

        public static bool LoadDCommand(SectorDCommand parScDComm, object parTarget)
        {
            // The non-generic overload matches the target's methods against the ActionEvent
            // delegate signature.
            return LoadDCommand<ActionEvent>(parScDComm, parTarget);
        }

        public static bool LoadDCommand<T>(SectorDCommand parScDComm, object parTarget)
        {
            bool retValue = false; bool boType = false;
            try
            {
                MethodInfo[] tpMethod = parTarget.GetType().GetMethods();
                // T is expected to be a delegate type, whose Invoke method carries the signature
                // to match. A type without Invoke leaves tpInvoke null, so the next line throws
                // into the catch.
                MethodInfo tpInvoke = typeof(T).GetMethod("Invoke");
                ParameterInfo[] tpInvPInfo = tpInvoke.GetParameters();
                foreach (MethodInfo mtMthod in tpMethod)
                {
                    if (!mtMthod.IsGenericMethod && mtMthod.ReturnType.Equals(tpInvoke.ReturnType))
                    {
                        ParameterInfo[] tpMethPInfo = mtMthod.GetParameters();
                        if (tpInvPInfo.Length == tpMethPInfo.Length)
                        {
                            for (int nx = 0; nx < tpInvPInfo.Length; nx++)
                            {
                                // Every parameter must match; the loop stops at the first
                                // parameter that does not.
                                if (!(boType = CompareType(tpInvPInfo[nx].ParameterType, tpMethPInfo[nx].ParameterType))) { break; }
                            }
                            if (boType)
                            {
                                // The first method that DCommAdd fails to bind ends the scan with
                                // false. Delegates added before it stay in the sector.
                                if (!(retValue = DCommAdd<T>(parScDComm, mtMthod, parTarget))) { return retValue; } 
                            }
                        }
                    }
                }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "LoadDCommand"); }
            return retValue;
        }

        /// <summary>
        /// Returns true when parType2 equals parType1 or one of its base classes, walking up until
        /// object, which itself is never compared. Example: for a delegate parameter of class B
        /// deriving from A, a method parameter of type A or B matches, but one of type object does
        /// not.
        /// </summary>
        static bool CompareType(Type parType1, Type parType2)
        {
            bool retValue = false;
            try
            {
                while (!parType1.Equals(typeof(object)))
                {
                    retValue = parType1.Equals(parType2);
                    if (retValue) { break; }
                    parType1 = parType1.BaseType;
                }
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "CompareType"); }
            return retValue;
        }

        public static bool DCommAdd<T>(SectorDCommand parScDComm, MethodInfo parMethod, object parTarget)
		{
			bool retValue = false; 
            try
            {
                // The method name is the key, so of several overloads only the first one bound is
                // stored. A later overload with the same name is skipped and still counts as
                // success.
                if (!parScDComm.ExistKey(parMethod.Name))
                {
                    parScDComm.Add(parMethod.Name, Delegate.CreateDelegate(typeof(T), parTarget, parMethod.Name));
                }
                retValue = true;
            }
            catch (Exception err) { GearViewCore.ShowException(err, Name, "DCommAdd", parMethod.Name); }
			return retValue;
		}

		public static ActionEvent CreateActionEvent(string parName, object parTarget)
		{
			// Throws to the caller if the target has no method of that name that fits ActionEvent,
			// since nothing here catches.
			return (ActionEvent)Delegate.CreateDelegate(typeof(ActionEvent), parTarget, parName);
		}
    }
}
