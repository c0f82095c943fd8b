/*
 * Shows WPF message boxes for yes/no questions, errors and information. Question text can come
 * from the application's string table, keyed by enum name, and any failure there is reported and
 * gives false. Error reports flatten an exception chain into one text and prefix it with its
 * origin. They show it directly on STA threads or queue it through GearDispatcher from MTA
 * threads, and the formatted text is returned to the caller.
 */
using System;
using System.Windows;
using System.Threading;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Collection;

namespace SOLLALIX.Platform_Core {
  public static class GearMessageBox {

    // Constants

    private const string Name = "GearMessageBox";

    // Main methods

    public static bool QuestionBox(FileApplication parFileApp, Enum parStrTblQuestion, Enum parStrTblTitle) {
      var lvReturn = false;

      try {
        var lcStrTbl = parFileApp.scString;

        // Enum values are turned into keys by name, so a member named X looks up the entry "X".
        lvReturn = QuestionBox(lcStrTbl.ValueStr(parStrTblQuestion.ToString()), lcStrTbl.ValueStr(parStrTblTitle.ToString()));
      } catch(Exception e) {
        GearPlatform.ShowException(e, Name, nameof(QuestionBox));
      }

      return lvReturn;
    }

    public static bool QuestionBox(string parMessage, string parTitle) {
      // Choosing No or closing the box both give false.
      return QuestionBox(parMessage, parTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
    }

    // Auxiliary methods

    internal static MessageBoxResult QuestionBox(string parMessage, string parTitle, MessageBoxButton parMessageBoxButton) {
      return MessageBox.Show(parMessage, parTitle, parMessageBoxButton, MessageBoxImage.Question);
    }

    public static string ErrorMessage(Window parOwner, Exception parErr, string parClass, string parMethod, string parExtraInfo) {
      var lvErrorMessage = new RawIndex();
      var lcErrMessage = parErr;

      // The loop walks from the outermost exception inward, one line each. For example, a wrapper
      // with one inner exception gives two lines, and non-empty extra info becomes a third, all
      // joined with "\n".
      while(lcErrMessage!=null) {
        lvErrorMessage.Add(lcErrMessage.Message);
        lcErrMessage = lcErrMessage.InnerException;
      }

      if(GearAux.Length(parExtraInfo) > 0) lvErrorMessage.Add(parExtraInfo);

      var lvErrMessage = lvErrorMessage.Join("\n");

      return ErrorMessage(parOwner, lvErrMessage, parClass, parMethod);
    }

    public static string ErrorMessage(Window parOwner, string parMessage, string parClass, string parMethod) {
      // The result reads like "Origin: Class.Method\n Error: message lines".
      parMessage = string.Format("Origin: {0}.{1}\n Error: {2}", parClass, parMethod, parMessage);

      // On any other apartment state no box is shown, but the formatted text is still returned.
      switch(Thread.CurrentThread.GetApartmentState()) {
        case ApartmentState.STA: {
          try {
            MessageBox.Show(parOwner, parMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
          } catch(Exception) {
            // If showing the box on this thread throws, it is retried later on the application
            // dispatcher at background priority.
            GearDispatcher.BackgroundAction(() => {
              MessageBox.Show(parOwner, parMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            });
          }

          break;
        }

        case ApartmentState.MTA: {
          // WPF windows need an STA thread, so the box is handed to the dispatcher thread and this
          // method returns before it appears.
          GearDispatcher.BackgroundAction(() => {
            MessageBox.Show(parOwner, parMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
          });

          break;
        }
      }

      return parMessage;
    }

    public static void InformationBox(string parMessage) {
      MessageBox.Show(parMessage, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    public static void InformationBox(string parTitle, string parMessage) {
      MessageBox.Show(parMessage, parTitle, MessageBoxButton.OK, MessageBoxImage.Information);
    }

  }
}
