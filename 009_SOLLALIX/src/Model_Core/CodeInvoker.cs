/*
 * Calls public methods on a wrapped object by name through reflection and converts their results
 * to typed values. The constructor reads the target's public methods once. Each Value* overload
 * goes through InvokeMethod, which asks FindMethod for a MethodInfo, invokes it on the target, and
 * converts a non-null result with a GearBase parser. Resolved methods are cached by name in
 * ndMethodList, so later lookups of a name skip the scan. The Value* methods report exceptions and
 * return a default, while Parse<T> and FindMethod let exceptions propagate to the caller.
 */
using System;
using System.Linq;
using System.Reflection;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;

namespace SOLLALIX.Model_Core
{
  internal class CodeInvoker
  {
    private const String Name = nameof(CodeInvoker);

    /// <summary>
    /// Target instance every method is invoked on; set by the constructor and cleared by Close.
    /// </summary>
    private object fwInvoke;
    /// <summary>
    /// Public methods of the target's runtime type, inherited ones included, read once in the
    /// constructor; FindMethod filters this array by name.
    /// </summary>
    private MethodInfo[] fwMethodInfo;
    /// <summary>
    /// Cache from method name to resolved MethodInfo, filled by FindMethod.
    /// </summary>
    private RawKeyValue ndMethodList;

    #region Methods

    internal Boolean ValueBool(String parFunction)
    {
      return ValueBool(parFunction, null);
    }

    /// <summary>
    /// Returns false both when the method returns null and when lookup, invocation or conversion
    /// throws. The exception goes to ShowException and is not rethrown, so a caller can't tell a
    /// false result from a failure.
    /// </summary>
    internal Boolean ValueBool(String parFunction, Object[] parArgs)
    {
      Boolean bRet = false;

      try
      {
        object canRetValue = InvokeMethod(parFunction, parArgs);
        if (canRetValue != null)
          bRet = GearBase.ParseBool(canRetValue);
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, nameof(ValueBool), $"Function: {parFunction}, Args {parArgs}");
      }

      return bRet;
    }

    internal DateTime ValueDateTime(String parFunction)
    {
      return ValueDateTime(parFunction, null);
    }

    internal DateTime ValueDateTime(String parFunction, Object[] parArgs)
    {
      // The default DateTime (DateTime.MinValue) is what callers get when the call returns null or
      // fails.
      DateTime dRet = new DateTime();

      try
      {
        object canRetValue = InvokeMethod(parFunction, parArgs);
        if (canRetValue != null)
          dRet = GearBase.ParseDateTime(canRetValue);
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, nameof(ValueDateTime), $"Function: {parFunction}, Args {parArgs}");
      }

      return dRet;
    }

    internal Double ValueDbl(String parFunction)
    {
      return ValueDbl(parFunction, null);
    }

    internal Double ValueDbl(String parFunction, Object[] parArgs)
    {
      Double dbRet = 0;

      try
      {
        object canRetValue = InvokeMethod(parFunction, parArgs);
        if (canRetValue != null)
          dbRet = GearBase.ParseDbl(canRetValue);
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, nameof(ValueDbl), $"Function: {parFunction}, Args {parArgs}");
      }

      return dbRet;
    }

    internal Int32 ValueInt(String parFunction)
    {
      return ValueInt(parFunction, null);
    }

    internal Int32 ValueInt(String parFunction, Object[] parArgs)
    {
      Int32 iRet = 0;

      try
      {
        object canRetValue = InvokeMethod(parFunction, parArgs);
        if (canRetValue != null)
          iRet = GearBase.ParseInt(canRetValue);
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, nameof(ValueInt), $"Function: {parFunction}, Args {parArgs}");
      }

      return iRet;
    }

    internal String ValueSqlString(String parFunction)
    {
      return ValueSqlString(parFunction, null);
    }

    /// <summary>
    /// Unlike ValueStr, formats the result through ParseSql with the String data type rather than
    /// ParseStr; returns null on a null result or a failure.
    /// </summary>
    internal String ValueSqlString(String parFunction, Object[] parArgs)
    {
      String strRet = null;

      try
      {
        object canRetValue = InvokeMethod(parFunction, parArgs);
        if (canRetValue != null)
          strRet = GearBase.ParseSql(sollalix_DataType.String, canRetValue);
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, nameof(ValueSqlString), $"Function: {parFunction}, Args {parArgs}");
      }

      return strRet;
    }

    internal String ValueStr(String parFunction)
    {
      return ValueStr(parFunction, null);
    }

    internal String ValueStr(String parFunction, Object[] parArgs)
    {
      String strRet = null;

      try
      {
        object canRetValue = InvokeMethod(parFunction, parArgs);
        if (canRetValue != null)
          strRet = GearBase.ParseStr(canRetValue);
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, nameof(ValueStr), $"Function: {parFunction}, Args {parArgs}");
      }

      return strRet;
    }

    /// <summary>
    /// Has no catch, unlike the Value* methods, so a missing method, a failed invocation or an
    /// invalid cast reaches the caller; a null result cast to a value type T also throws.
    /// </summary>
    internal T Parse<T>(String parMethod)
    {
      return (T)InvokeMethod(parMethod, null);
    }

    internal T Parse<T>(String parMethod, Object[] parArgs)
    {
      return (T)InvokeMethod(parMethod, parArgs);
    }

    private Object InvokeMethod(String parMethod, Object[] parArgs)
    {
      try
      {
        // MethodInfo.Invoke wraps any exception thrown inside the target method in a
        // TargetInvocationException; a null parArgs is accepted for a parameterless method.
        return FindMethod(parMethod, parArgs).Invoke(fwInvoke, parArgs);
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Resolves parMethod to one overload: first the name cache, then a name scan of fwMethodInfo,
    /// then a filter on argument count, with MatchTypes consulted only when more than one overload
    /// has that count. Example: for Foo() and Foo(int) with args {5}, the count filter leaves
    /// Foo(int), which is then cached under "Foo".
    /// </summary>
    internal MethodInfo FindMethod(String parMethod, Object[] parArgs)
    {
      MethodInfo info;

      try
      {
        // The key is the name alone, so once a name is resolved, later calls with that name get
        // the same MethodInfo whatever arguments they pass.
        if (ndMethodList.ExistKey(parMethod))
          return ndMethodList.ValueAs<MethodInfo>(parMethod, false);

        MethodInfo[] arrMethodInfo = fwMethodInfo.Where(M => M.Name == parMethod).ToArray();
        if (arrMethodInfo.Length == 0)
          throw new NodeException(EnumStringTable.InvokeMethodNotFound, Name, fwInvoke.GetType().ToString(), parMethod);

        // With no arguments only a parameterless overload qualifies; if none exists, indexing the
        // empty result throws IndexOutOfRangeException.
        if (parArgs == null)
        {
          info = arrMethodInfo.Where(M => M.GetParameters().Length == 0).ToArray()[0];
          ndMethodList.Add(info.Name, info);
          return info;
        }

        arrMethodInfo =
          arrMethodInfo.Where(M => (M.Name == parMethod) && (M.GetParameters().Length == parArgs.Length))
            .ToArray();

        if (arrMethodInfo.Length == 0)
        {
          // The name exists, but no overload takes parArgs.Length parameters; the error carries
          // the name and that count.
          throw new NodeException(EnumStringTable.throw_method_params, parMethod, parArgs.Length);
        }

        if (arrMethodInfo.Length == 1)
          info = arrMethodInfo[0];
        else
          info = MatchTypes(arrMethodInfo, parArgs);

        ndMethodList.Add(info.Name, info);
        return info;
      }
      catch
      {
        throw;
      }
    }

    private MethodInfo MatchTypes(MethodInfo[] parMethodInfo, Object[] parArgs)
    {
      MethodInfo info = null;

      try
      {
        foreach (MethodInfo infoEach in parMethodInfo)
          infoEach.GetParameters();
      }
      catch
      {
        throw;
      }

      return info;
    }

    #endregion Methods

    /// <summary>
    /// A null parInvoke makes GetType throw inside the try; the exception is reported and
    /// fwMethodInfo and ndMethodList stay null, so later calls fail.
    /// </summary>
    internal CodeInvoker(object parInvoke)
    {
      try
      {
        fwInvoke = parInvoke;
        fwMethodInfo = fwInvoke.GetType().GetMethods();
        ndMethodList = new RawKeyValue();
      }
      catch (Exception e)
      {
        GearModelCore.ShowException(e, Name, $"{Name}::Constructor");
      }
    }

    /// <summary>
    /// After Close, FindMethod dereferences the null cache, so the instance can't be reused.
    /// </summary>
    internal virtual void Close()
    {
      fwInvoke = null;
      fwMethodInfo = null;
      ndMethodList = null;
    }
  } // Class
}
