/*
 * Abstract holder of a decoded recall query: subclasses fill the protected fields, and callers can
 * read five of them through read-only properties, while the rest stay visible only to subclasses.
 */
namespace Pelvevel.Messaging.RecallService
{
    public abstract class RecallParameter
    {
        protected string _fileGuid;
        protected int _commCellNumber;
        protected int _groupNumber;
        protected int _afileNumber;
        protected long _afileOffset;
        protected string _originalPath;
        protected string _appGuid;
        protected int _appId;
        protected string _itemName;
        protected int _itemKey;

        public string FileGuid => _fileGuid;
        public string OriginalPath => _originalPath;
        public string AppGuid => _appGuid;
        public int CommCellNumber => _commCellNumber;
        public int AppId => _appId;
    }
}
