using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Pelvevel.Messaging.RecallService
{
    public class AzureADRecallServiceProvider : IRecallService
    {
        /// <summary>
        /// App type code sent to the native recall on every request from this provider.
        /// </summary>
        private const int AZUREAD_APP_TYPE = 139;
        private const string ERROR_CODE_KEY = "ErrorCode";

        /// <summary>
        /// Interface to connect to the 'RecallInterface'. Restores the requested item and stages it
        /// at the destination path.
        /// </summary>
        /// <returns> 1 - success </returns>
        [DllImport("RecallInterface.dll", CharSet = CharSet.Ansi)]
        private static extern int RecallInterface_Retrieve(
                string evMgrCClient,
                string userGUID,
                string inSourcePath, // item path in AFile of the form <App12>:<commcell_no>:<group_no>:<afile_no>:<afileOffset>
                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string inDestinationPath,
                int inCommCellID,
                int inAppType,
                [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))] string originalPath,
                bool isGuid,
                string appGuid,
                int appId,
                string evMgrCClientName,
                StringBuilder outFailureReason,
                bool bSkipIndexLookup = false,
                int recallReqOptions = 0);
        /// <summary>
        /// Stages the item in the recall directory and returns its path. Throws
        /// InvalidOperationException with Data["ErrorCode"] = -1 when the item name resolves
        /// outside that directory or the native recall fails.
        /// </summary>
        public IRetrieveResult Retrieve(string retrieveParameters, string retrieveLocation, string userGUID)
        {
            const string TAG = "AzureADRecallServiceProvider::Retrieve";

            // Split recall path and restored item path
            string recallDir = null;
            string restoredItemPath = null;

            Utils.SplitRecallPathAndRestoredItemPath(retrieveLocation, ref recallDir, ref restoredItemPath);

            // Drops one trailing backslash so the joins below don't produce a doubled separator.
            if (recallDir.EndsWith("\\"))
            {
                recallDir = recallDir.Substring(0, recallDir.Length - 1);
            }
            if (!Directory.Exists(recallDir))
            {
                Directory.CreateDirectory(recallDir);
            }

            AzureADRecallParameter azureADRecallParameter = (AzureADRecallParameter)ParseParameter(retrieveParameters);

            if(!string.IsNullOrEmpty(azureADRecallParameter.FileGuid))
            {
                logger.DebugLvl(TAG, 4, "Recalling item of fileGuid [{0}]", azureADRecallParameter.FileGuid);
            }
            else if (!string.IsNullOrEmpty(azureADRecallParameter.OriginalPath))
            {
                logger.DebugLvl(TAG, 4, "Recalling item of original path [{0}]", azureADRecallParameter.OriginalPath);
            }

            string pfilePath = recallDir + Path.DirectorySeparatorChar + azureADRecallParameter.OriginalFileName;

            // Exactly one trailing separator is appended, so "C:\recall2\x" cannot pass as a
            // prefix match for "C:\recall". Names with "..\" or rooted paths that resolve outside
            // the directory are rejected before anything is written.
            string fullRecallDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(recallDir)) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(pfilePath).StartsWith(fullRecallDir, StringComparison.OrdinalIgnoreCase))
            {
                InvalidOperationException exception = new InvalidOperationException("Invalid item name.");
                exception.Data[ERROR_CODE_KEY] = -1;
                throw exception;
            }

            // Check if the file already exists in staging area and is the same item as we were asked to recall.
            // Its is assumed that any file in the staging area will have the same name as the source file name.
            // If it doesnt exist, call the new recall interface
            if (!System.IO.File.Exists(pfilePath))
            {
                // Client identifier in the form "<machine>~<port>".
                string evMgrCClient = Environment.MachineName + "~" + Utils.GetEvmgrCPortNumber();
                string evMgrCClientName = Utils.GetEvmgrCClientName();

                // A non-empty FileGuid takes precedence: it is sent as the item name with isGuid
                // set. Otherwise the original path is sent.
                bool isGuid = azureADRecallParameter.FileGuid != null && azureADRecallParameter.FileGuid != "";
                string itemName;
                if (isGuid)
                    itemName = azureADRecallParameter.FileGuid;
                else
                    itemName = azureADRecallParameter.OriginalPath;

                string appGuid = "";
                if (azureADRecallParameter.AppGuid != null && azureADRecallParameter.AppGuid != "")
                    appGuid = azureADRecallParameter.AppGuid;

                // The capacity bounds the failure text the native call can write back.
                StringBuilder failureReason = new StringBuilder(2048);

                // Only a return of 1 counts as success. bSkipIndexLookup is passed as true here
                // and recallReqOptions is left at 0.
                if (RecallInterface_Retrieve(evMgrCClient, userGUID, azureADRecallParameter.SourcePath,
                                            pfilePath, azureADRecallParameter.CommCellNumber, AZUREAD_APP_TYPE,
                                            itemName, isGuid, appGuid, azureADRecallParameter.AppId,
                                            evMgrCClientName, failureReason, true)
                    != 1)
                {
                    InvalidOperationException exception = new InvalidOperationException(failureReason.ToString());
                    exception.Data[ERROR_CODE_KEY] = -1;
                    throw exception;
                }
            }

            pfilePath = recallDir + Path.DirectorySeparatorChar + azureADRecallParameter.OriginalFileName;
            if (!string.IsNullOrEmpty(azureADRecallParameter.FileGuid))
            {
                logger.DebugLvl(TAG, 2, "Recall item of fileGuid [{0}] succeeded", azureADRecallParameter.FileGuid);
            }
            else if (!string.IsNullOrEmpty(azureADRecallParameter.OriginalPath))
            {
                logger.DebugLvl(TAG, 2, "Recall item of original path [{0}] succeeded", azureADRecallParameter.OriginalPath);
            }

            return new RetrieveResult("application/octet-stream", pfilePath, pfilePath, "0");
        }

        /// <summary>
        /// We need to implement this method, but it will not be used since none
        /// of the UIs require this for now.
        /// </summary>
        /// <param name="restoreParameters"></param>
        /// <returns></returns>
        public IRestoreResult Restore(string restoreParameters)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// convert recallParameters in the request to a RecallParameter object
        /// </summary>
        /// <param name="recallParameters"></param>
        /// <returns></returns>
        public RecallParameter ParseParameter(string recallParameters)
        {
            return new AzureADRecallParameter(recallParameters);
        }

        private DM2WebLib.EvDebugDM2Wrapper logger = DM2WebLib.Utils.LogUtil.getLogger();
    }
}
