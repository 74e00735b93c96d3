using System;
using System.Text;

namespace Pelvevel.Messaging.RecallService
{
    public static class Utils
    {
        public const string ALWAYSRECALL_PLACEHOLDER = "ALWAYSRECALL";

        /// <summary>
        /// Decodes URL-safe base64 ('-' for '+', '_' for '/', '=' padding left off).
        /// encodingMethod 1: the bytes are UTF-16LE; otherwise UTF-8.
        /// </summary>
        public static string DecodeModifiedBase64Url(string value, int encodingMethod)
        {
            string base64 = value.Replace('-', '+').Replace('_', '/');
            // Restores the dropped padding: 10 characters give 10 % 4 = 2, so (4 - 2) % 4 = 2 '='
            // are added; a multiple of 4 gets none.
            base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
            byte[] bytes = Convert.FromBase64String(base64);
            // Input that is not valid base64 after padding throws FormatException.
            return encodingMethod == 1 ? Encoding.Unicode.GetString(bytes) : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// retrieveLocation is "recall folder|restored item path"; with no '|' all of it is the recall folder.
        /// </summary>
        public static void SplitRecallPathAndRestoredItemPath(string retrieveLocation, ref string recallDir, ref string restoredItemPath)
        {
            int separator = retrieveLocation.IndexOf('|');
            recallDir = separator < 0 ? retrieveLocation : retrieveLocation.Substring(0, separator);
            // Only the first '|' splits; any later ones stay in the restored item path.
            restoredItemPath = separator < 0 ? "" : retrieveLocation.Substring(separator + 1);
        }

        /// <summary>
        /// Port of the client event manager: EVMGRC_PORT, 8401 when unset.
        /// </summary>
        public static int GetEvmgrCPortNumber()
        {
            string port = Environment.GetEnvironmentVariable("EVMGRC_PORT");
            // A set value that is not an integer throws FormatException rather than falling back
            // to 8401.
            return string.IsNullOrEmpty(port) ? 8401 : int.Parse(port);
        }

        /// <summary>
        /// Client name of this machine: EVMGRC_CLIENT_NAME, the machine name when unset.
        /// </summary>
        public static string GetEvmgrCClientName()
        {
            string clientName = Environment.GetEnvironmentVariable("EVMGRC_CLIENT_NAME");
            return string.IsNullOrEmpty(clientName) ? Environment.MachineName : clientName;
        }
    }
}
