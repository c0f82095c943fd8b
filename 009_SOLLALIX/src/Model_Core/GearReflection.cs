/*
 * Reflection helpers that call a bool-returning method by name, build objects from the runtime
 * types of their arguments, load assemblies from files and create instances from them. They also
 * copy static property values into a SectorColor and create the IEdgeSql implementation. Most
 * failures go through GearModelCore.ShowException, which either throws a NodeException or reports
 * and lets the method return its default. The constructor helpers instead turn a missing or
 * throwing constructor into a NodeException directly.
 */
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;
using System;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace SOLLALIX.Model_Core
{
	public static class GearReflection
	{
		#region Constants

		private const string Name = "GearReflection";

		#endregion
		#region Methods

		#region Actions

		/// <summary>
		/// The parameter type comes from the argument's runtime type, so a null argument throws
		/// NullReferenceException outside the try, before any lookup.
		/// </summary>
		public static sollalix_InvokeAction InvokeAction(Type parRoot
			, object parObject, string parAction, object parParam)
		{
			Type[] types = { parParam.GetType() };
			object[] param = { parParam };
			return InvokeAction(parRoot, parObject, parAction, types, param);
		}

		public static sollalix_InvokeAction InvokeAction(Type parRoot
			, object parObject, string parAction, Type[] parType, object[] parParam)
		{
			return InvokeAction(parRoot, parObject.GetType(), parObject, parAction, parType, parParam);
		}

		/// <summary>
		/// Looks for a public method matching this name and these parameter types. If the match is
		/// declared on parRoot itself, as with a base method that a subclass did not override, it
		/// is not run and NotExecuted is returned. Otherwise it is invoked and must return bool; if
		/// it does not, the cast throws and the result is Error.
		/// </summary>
		public static sollalix_InvokeAction InvokeAction(Type parRoot, Type parCurType
				, object parCurObj, string parAction, Type[] parType, object[] parParam)
		{
			sollalix_InvokeAction result;
			try
			{
				MethodInfo mInfo = parCurType.GetMethod(parAction, parType);
				if (mInfo == null)
				{
					result = sollalix_InvokeAction.NotFound;
				}
				else if (mInfo.DeclaringType.Equals(parRoot))
				{
					result = sollalix_InvokeAction.NotExecuted;
				}
				else
				{
					result = sollalix_InvokeAction.ActionFalse;
					if ((bool)mInfo.Invoke(parCurObj, parParam))
					{
						result = sollalix_InvokeAction.ActionTrue;
					}
				}
			}
			catch (Exception err)
			{
				result = sollalix_InvokeAction.Error;
				GearModelCore.ShowException(err, Name, "InvokeAction");
			}
			return result;
		}

		#endregion
		#region Thread

		/// <summary>
		/// The thread is started, not awaited; true only means Start succeeded. A background thread
		/// does not keep the process alive at exit.
		/// </summary>
		public static bool StartThread(ThreadStart parThread, bool parBackground)
		{
			bool result = false;
			try
			{
				new Thread(parThread)
				{
					IsBackground = parBackground
				}.Start();
				result = true;
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "StartThread");
			}
			return result;
		}

		#endregion
		#region Convert&Parse

		public static T InvokeConstructor<T>(Type parType, object parParam)
		{
			return InvokeConstructor<T>(parType, new object[] { parParam });
		}

		public static T InvokeConstructor<T>(Type parType
				, Type parParamType, object parParam)
		{
			return InvokeConstructor<T>(parType, new[] { parParamType }, new object[] { parParam });
		}

		/// <summary>
		/// Each argument's runtime type picks the constructor, so a null argument throws
		/// NullReferenceException, which becomes the same NodeException as a missing constructor.
		/// </summary>
		public static T InvokeConstructor<T>(Type parType, object[] parParam)
		{
			T result;
			try
			{
				RawIndex tmpIndex = new RawIndex();
				foreach (var item in parParam)
				{
					tmpIndex.Add(item.GetType());
				}
				result = InvokeConstructor<T>(parType, tmpIndex.ArrayOf<Type>(), parParam);
			}
			catch (NullReferenceException nullRef)
			{
				throw new NodeException("Não foi possível criar um objeto do tipo: " + typeof(T).ToString(), nullRef);
			}
			catch (TargetInvocationException targetErr)
			{
				throw new NodeException("Object of wrong type: " + typeof(T).ToString(), targetErr);
			}
			catch (Exception err)
			{
				result = default(T);
				GearModelCore.ShowException(err, Name, "CreateTypeT");
			}
			return result;
		}

		/// <summary>
		/// GetConstructor returns null when no public constructor matches, and invoking null then
		/// throws NullReferenceException. A constructor that throws arrives as
		/// TargetInvocationException. Both become a NodeException; other failures, such as a failed
		/// cast to T, are reported and give default(T).
		/// </summary>
		public static T InvokeConstructor<T>(Type parType, Type[] parParamType, object[] parParam)
		{
			T result;
			try
			{
				var tmpObject = parType.GetConstructor(parParamType);
				result = (T)tmpObject.Invoke(parParam);
			}
			catch (NullReferenceException nullRef)
			{
				throw new NodeException("Não foi possível criar um objeto do tipo: " + typeof(T).ToString(), nullRef);
			}
			catch (TargetInvocationException targetErr)
			{
				throw new NodeException("Object of wrong type: " + typeof(T).ToString(), targetErr);
			}
			catch (Exception err)
			{
				result = default(T);
				GearModelCore.ShowException(err, Name, "CreateTypeT");
			}
			return result;
		}

		#endregion
		#region Type

		internal static T CreateRawRow<T>(RawRow parRow)
		{
			return CreateTypeT<T>(parRow);
		}

		internal static T CreateRawXml<T>(this XmlNode parXmlNode)
		{
			return CreateRawXml<T>(null, parXmlNode);
		}

		/// <summary>
		/// A null node gives default(T) without constructing anything. Otherwise T needs a public
		/// constructor that takes a RawXml.
		/// </summary>
		internal static T CreateRawXml<T>(this RawXml parParent, XmlNode parXmlNode)
		{
			T result;
			result = default(T);
			if (parXmlNode != null)
			{
				result = CreateRawXml<T>(new RawXml(parParent, parXmlNode));
			}
			return result;
		}

		internal static T CreateRawXml<T>(this RawXml parRawXml)
		{
			return CreateTypeT<T>(parRawXml);
		}

		internal static T CreateRawTable<T>(string parTableName)
		{
			return CreateTypeT<T>(parTableName);
		}

		internal static T CreateMatchRegExp<T>(MatchRegExp parMatch)
		{
			return CreateTypeT<T>(parMatch);
		}

		public static T CreateTypeT<T>()
		{
			return CreateTypeT<T>(new object[] { });
		}

		public static T CreateTypeT<T>(this object parObject)
		{
			return CreateTypeT<T>(new[] { parObject });
		}

		/// <summary>
		/// types[++i] fills from index 0, so types lines up with parParam, and an empty array
		/// selects the parameterless constructor.
		/// </summary>
		public static T CreateTypeT<T>(this object[] parParam)
		{
			int i = -1;
			T result;
			try
			{
				Type[] types=new Type[parParam.Length];
				foreach(object objParam in parParam)
				{
					types[++i]=objParam.GetType(); 
				}
				result = (T)typeof(T).GetConstructor(types).Invoke(parParam);
			}
			catch (NullReferenceException nullRef)
			{
				throw new NodeException("Não foi possível criar um objeto do tipo: " + typeof(T).ToString(), nullRef);
			}
			catch (TargetInvocationException targetErr)
			{
				throw new NodeException("Object of wrong type: " + typeof(T).ToString(), targetErr);
			}
			catch (Exception err)
			{
				result = default(T);
				GearModelCore.ShowException(err, Name, "CreateTypeT");
			}
			return result;
		}

		#endregion
		#region CreateDll

		/// <summary>
		/// Compares type full names through GearAux.sollalixEquals. If the assembly fails to load,
		/// LoadAssembly returns null and the GetTypes call throws.
		/// </summary>
		public static Type TypeFromAssembly(string parAssemblyPath, string parClassName)
		{
			Type result = null;
			foreach (Type curType in LoadAssembly(parAssemblyPath).GetTypes())
			{
				if(GearAux.sollalixEquals(curType.FullName, parClassName))
				{
					result = curType;
					break;
				}
			}
			return result;
		}

		public static string AssemblyVersion(Assembly parAssembly)
		{
			return parAssembly.GetName().Version.ToString();
		}

		public static string AssemblyArchitecture(Assembly parAssembly)
		{
			switch (parAssembly.GetName().ProcessorArchitecture)
			{
				case (ProcessorArchitecture.X86):
					return "x86";
				case (ProcessorArchitecture.Amd64):
					return "x64";
				case (ProcessorArchitecture.MSIL):
					return "MSIL";
				default:
					return "Other";
			}
		}

		public static AssemblyName GetName(Assembly parAssembly)
		{
			return parAssembly.GetName();
		}

		/// <summary>
		/// Only a public parameterless constructor is used. A missing one, or a null type, throws
		/// and is reported.
		/// </summary>
		public static T CreateInstance<T>(Type parType)
		{
			T result;
			try
			{
				result = (T)parType.GetConstructor(new Type[] { })
						.Invoke(null);
			}
			catch (Exception err)
			{
				result = default(T);
				GearModelCore.ShowException(err, Name, "CreateInstance");
			}
			return result;
		}

		public static T CreateInstance<T>(String parAssemblyPath, String parClassName)
		{
			T result;
			result = default(T);
			try
			{
				Assembly tmpAssembly = LoadAssembly(parAssemblyPath);
				if (tmpAssembly != null)
				{
					result = CreateInstance<T>(tmpAssembly, parClassName);
				}
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "CreateInstance");
			}
			return result;
		}

		/// <summary>
		/// parClassName must be the full, case-sensitive type name. Assembly.CreateInstance returns
		/// null when no such type exists, so a reference T comes back null without an error.
		/// </summary>
		public static T CreateInstance<T>(Assembly parAssembly, String parClassName)
		{
			T result;
			try
			{
				result = (T)parAssembly.CreateInstance(parClassName);
			}
			catch (Exception err)
			{
				result = default(T);
				GearModelCore.ShowException(err, Name, "CreateInstance", parClassName);
			}
			return result;
		}

		/// <summary>
		/// parAssemblyName may be a full display name; only its simple name is kept, and ".dll" is
		/// appended when missing. Folders are searched in order, and the first one holding the file
		/// wins; no match gives null.
		/// </summary>
		public static Assembly ResolveAssembly(String parAssemblyName, String[] parPath)
		{
			String fileName;
			Assembly result = null;
			try
			{
				fileName = new AssemblyName(parAssemblyName).Name;
				if (!fileName.ToLower().EndsWith(".dll"))
				{
					fileName = fileName + ".dll";
				}
				foreach (String strFolder in parPath)
				{
					String curFile = GearPath.Combine(GearPath.FullPath(strFolder), fileName);
					if (GearPath.FileExists(curFile))
					{
						result = LoadAssembly(curFile);
						break;
					}
				}
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "ResolveAssembly");
			}
			return result;
		}

		/// <summary>
		/// GetAssemblyName reads the file's identity without loading it. With no CodeBase the file
		/// is loaded with LoadFrom; otherwise the assembly is loaded by name through Assembly.Load.
		/// A missing or invalid file is reported and gives null.
		/// </summary>
		internal static Assembly LoadAssembly(String parAssemblyPath)
		{
			Assembly result;
			try
			{
				string fullPath = GearPath.FullPath(parAssemblyPath);
				if (string.IsNullOrWhiteSpace(AssemblyName.GetAssemblyName(fullPath).CodeBase))
				{
					result = Assembly.LoadFrom(fullPath);
				}
				else
				{
					result = LoadAssembly(AssemblyName.GetAssemblyName(fullPath));
				}
			}
			catch (Exception err)
			{
				result = null;
				GearModelCore.ShowException(err, Name, "LoadAssembly");
			}
			return result;
		}

		internal static Assembly LoadAssembly(AssemblyName parAssembly)
		{
			return Assembly.Load(parAssembly);
		}

		#endregion
		#region CorePart

		/// <summary>
		/// Every public property getter is invoked with a null target, so each property must be
		/// static. Each value is added as text under the property's name. The loop stops at the
		/// first Add that returns false, and a type with no properties gives false.
		/// </summary>
		internal static bool LoadColors(SectorColor parScColor, Type parColorType)
		{
			bool result = false;
			try
			{
				foreach (PropertyInfo pInfo in parColorType.GetProperties())
				{
					result = parScColor.Add(pInfo.Name, pInfo.GetGetMethod().Invoke(null, null).ToString());
					if(!result)
					{
						break;
					}
				}
			}
			catch (Exception err)
			{
				GearModelCore.ShowException(err, Name, "LoadColors");
			}
			return result;
		}

		#endregion

		private static Assembly fwParent
		{
			get
			{
				return Assembly.GetCallingAssembly();
			}
		}

		private static Assembly fwAssembly
		{
			get
			{
				return Assembly.GetExecutingAssembly();
			}
		}

		private static string atParent
		{
			get
			{
				return fwParent.GetName().Name;
			}
		}

		private static string atName
		{
			get
			{
				return fwAssembly.GetName().Name;
			}
		}

		#endregion

		#region Factory

		/// <summary>
		/// A name without a dot is prefixed with this assembly's name, so "SqlEdge" becomes atName
		/// + ".SqlEdge". Names with that prefix go through GetType and a parameterless constructor,
		/// and a missing type is reported. Other names go to Assembly.CreateInstance on the same
		/// assembly, which returns null for an unknown name.
		/// </summary>
		public static IEdgeSql CreateEdgeSql(String parEdgeClass)
		{
			IEdgeSql result = null;
			try
			{
				if(parEdgeClass.IndexOf(".")==-1)
				{
					parEdgeClass = atName + "." + parEdgeClass;
				}
				if(parEdgeClass.StartsWith(atName))
				{
					result = CreateInstance<IEdgeSql>(fwAssembly.GetType(parEdgeClass));
				}
				else
				{
					result = CreateInstance<IEdgeSql>(Assembly.GetExecutingAssembly(), parEdgeClass);
				}
			}
			catch (Exception err)
			{
				result = null;
				GearModelCore.ShowException(err, Name, "CreateEdgeSql", parEdgeClass);
			}
			return result;
		}

		#endregion
	}
}
