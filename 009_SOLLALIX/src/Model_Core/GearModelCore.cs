/*
 * Holds process-wide state for the model layer: the VirtualAxisModel given to Init, the launcher
 * path and the application state. It also routes every reported exception. Errors raised while
 * there is no model, or while the model's atHttp is set, are rethrown as NodeException; otherwise
 * the model shows them.
 */
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Platform;
using System;

namespace SOLLALIX.Model_Core
{
    public static class GearModelCore
    {
        #region Constants

        private const string Name = "GearModelCore";

        #endregion
        #region Properties

		public static bool atIsClosing
		{
			get
			{
				return atAppState == sollalix_AppState.Closing;
			}
		}

        public static string atLauncherPath
        {
            get;
            private set;
        }

        public static sollalix_AppState atAppState
        {
            get;
            private set;
        }

		public static VirtualAxisModel axModel
		{
			get;
			private set;
		}

		/// <summary>
		/// Reading this before Init or after Close throws NullReferenceException.
		/// </summary>
		internal static ModelKeyboard ndKeyboard
		{
			get
			{
				return axModel.ndKeyboard;
			}
		}

        #endregion
        #region Methods

		#region AppState

		 public static void SetAppState(sollalix_AppState parState)
        {
            atAppState = parState;
        }
		#endregion
		#region Exception

        public static void ShowException(this Exception parErr, string parClass, string parMethod)
        {
            ShowException(parErr, parClass, parMethod, "");
        }

        public static void ShowException(this Exception parErr, string parClass, string parMethod, string parExtraInfo)
        {
			bool thowEx=(axModel==null);
			if(!thowEx)
			{
				thowEx=axModel.atHttp;
			}
            // This check runs before any throw, so once the state is Closing every reported error
            // is dropped, even when there is no model.
            if (atIsClosing)
            {
                return;
            }
			if (thowEx)
            {
                if (parErr is NodeException)
                {
                    throw ((NodeException)parErr);
                }
                else
                {
                    throw new NodeException(parErr, parClass, parMethod, parExtraInfo);
                }
            }
			axModel.ShowException(parErr, parClass, parMethod, parExtraInfo);
        }

		#endregion

		public static void Init(VirtualAxisModel parModel, String parLauncherPath, String parTmpPath)
		{
			axModel = parModel;
			atLauncherPath = parLauncherPath;
			GearPath.AppTmpFolder(parTmpPath);
		}

		/// <summary>
		/// Clearing axModel after closing makes later ShowException calls throw instead of showing.
		/// atAppState is not changed here.
		/// </summary>
		public static void Close()
		{
			if (axModel != null)
			{
				axModel.Close();
			}
			axModel = null;
		}

        #endregion
    }
}
