/*
 * Immutable IRetrieveResult whose constructor stores its four strings as given, without checks;
 * ErrorCode is text, and the tests expect "0" after a successful retrieve.
 */
namespace Pelvevel.Messaging.RecallService
{
    public class RetrieveResult : IRetrieveResult
    {
        public RetrieveResult(string contentType, string filePath, string fileName, string errorCode)
        {
            ContentType = contentType;
            FilePath = filePath;
            FileName = fileName;
            ErrorCode = errorCode;
        }

        public string ContentType { get; }
        public string FilePath { get; }
        public string FileName { get; }
        public string ErrorCode { get; }
    }
}
