/*
 * Builds a recall request from a URL-style query string, decoding the base64-encoded source path,
 * original path and app GUID with the method given by "ec". The source path is split on colons
 * into commcell, group, file and offset numbers held in the base class. The last
 * backslash-separated part of the original path becomes the staged file name. Keys that are absent
 * leave their fields at their defaults.
 */
using ManagedLogging;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Pelvevel.Messaging.RecallService
{
    internal class AzureADRecallParameter : RecallParameter
    {

        private string _sourcePath;
        private int _encodingMethod;
        private string _originalFileName;
        private int _skipIndexLookup;
        public AzureADRecallParameter(string recallParameters)
        {
            string TAG = "AzureADRecallParameter";
            EvEventLogger logger = EvEventLogger.Instance;
            logger.DebugLvl(4, TAG, "recallParameters [{0}]", recallParameters);
            NameValueCollection queryString = HttpUtility.ParseQueryString(recallParameters);

            // This is parsed first because every decode call below takes the encoding method;
            // without "ec" it stays 0.
            if (queryString["ec"] != null)
            {
                _encodingMethod = int.Parse(queryString["ec"]);
            }

            if (queryString["si"] != null)
            {
                _sourcePath = Utils.DecodeModifiedBase64Url(queryString["si"], _encodingMethod);
                // The fields sit at fixed positions, so "A:5:7:9:1024" gives commcell 5, group 7,
                // file 9 and offset 1024; fewer than five parts throws.
                string[] srcPathList = _sourcePath.Split(':');
                try
                {
                    _commCellNumber = int.Parse(srcPathList[1]);
                }
                catch (Exception ex)
                {
                    logger.DebugLvl(4, TAG, "Exception in converting commcellnumber to int. Details [{0}]", ex.Message);
                    _commCellNumber = 2;
                    logger.DebugLvl(1, TAG, "Setting the commcellnumber to 2.");
                }
                _groupNumber = int.Parse(srcPathList[2]);
                _afileNumber = int.Parse(srcPathList[3]);
                _afileOffset = long.Parse(srcPathList[4]);
            }

            if (queryString["op"] != null)
            {
                _originalPath = Utils.DecodeModifiedBase64Url(queryString["op"], _encodingMethod);
            }

            if (queryString["ag"] != null)
            {
                _appGuid = Utils.DecodeModifiedBase64Url(queryString["ag"], _encodingMethod);
            }

            if (queryString["appid"] != null)
            {
                _appId = int.Parse(queryString["appId"]);
            }

            if (queryString["sil"] != null)
            {
                _skipIndexLookup = int.Parse(queryString["sil"]);
            }

            if (_originalPath != null)
            {
                // With no backslash, LastIndexOf gives -1, so the whole path becomes the file
                // name.
                int offset = _originalPath.LastIndexOf('\\');
                _originalFileName = _originalPath.Substring(offset + 1);
            }
            else
            {
                _originalFileName = "";
            }
            // Keeps the placeholder if the base class already holds it; otherwise the item is
            // named after the file.
            _itemName = _itemName == Utils.ALWAYSRECALL_PLACEHOLDER ? Utils.ALWAYSRECALL_PLACEHOLDER : _originalFileName;

            _itemKey = -1;
        }

        public string SourcePath => _sourcePath;
        public string OriginalFileName => _originalFileName;
        public int SkipIndexLookup => _skipIndexLookup;
    }
}
