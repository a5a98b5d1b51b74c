/*
 * Starts a process, document or URL through Process.Start and, on any exception, shows a warning
 * dialog instead of throwing. The dialog comes from an IMessageDialog resolved through
 * ServiceLocator at the moment of failure, is titled with Application.ProductName and is parented
 * to the optional owner.
 */
namespace App.Core
{
    #region

    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

    #endregion

    public static class ProcessLauncher
    {
        public static Process StartProcess(string fileName, string errorMessage, IWin32Window owner = null)
        {
            return StartProcessOrShowError(fileName, "", errorMessage, owner);
        }

        public static Process StartProcessOrShowError(string fileName, string arguments, string errorMessage,
            IWin32Window owner = null)
        {
            try
            {
                // After a failure the caller receives null and must check for it.
                return Process.Start(fileName, arguments);
            }
            catch (Exception)
            {
                ServiceLocator.Resolve<IMessageDialog>().ShowMessage(owner, errorMessage, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
        }

        public static void OpenPage(string url, IWin32Window owner = null)
        {
            // The url is passed as the file name, so the system picks what opens it; the error
            // text is ErrorMessages.UnableToOpenPage formatted with that url.
            StartProcess(url, string.Format(ErrorMessages.UnableToOpenPage, url), owner);
        }
    }
}
