/*
 * Drives the provider only through IRecallService, with si and op values in unpadded URL-safe
 * base64. The tests check staging, reuse of a staged file, the InvalidOperationException the host
 * prints and decoded parse fields. xUnit builds a new instance per test, so each test gets its own
 * GUID-named recall folder.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Pelvevel.Messaging.RecallService
{
    /// <summary>
    /// Calls the provider as the recall service does. The recall interface's stand-in restores
    /// items from RecallStore/ in the current directory.
    /// </summary>
    public class AzureADRecallServiceProviderTests
    {
        /// <summary>
        /// The second colon-separated field becomes CommCellNumber in the parse test, and the whole
        /// string doubles as the file name under RecallStore.
        /// </summary>
        private const string SOURCE_PATH = "App12:2:10:345:4096";
        private readonly IRecallService recallService = new AzureADRecallServiceProvider();
        private readonly string recallDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        private static string Encode(string value, Encoding encoding)
        {
            // Inverse of Utils.DecodeModifiedBase64Url: "ab" gives "YWI=", which is trimmed to
            // "YWI".
            return Convert.ToBase64String(encoding.GetBytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static string Query(string sourcePath, string originalPath)
        {
            // No ec key is sent here; the UTF-16 test adds ec=1 itself.
            return "si=" + Encode(sourcePath, Encoding.UTF8) + "&op=" + Encode(originalPath, Encoding.UTF8);
        }

        [Fact]
        public void RetrieveStagesTheItemAndFindsItStagedTheNextTime()
        {
            byte[] content = Encoding.UTF8.GetBytes("archived directory object");
            Directory.CreateDirectory("RecallStore");
            File.WriteAllBytes(Path.Combine("RecallStore", SOURCE_PATH), content);
            string query = Query(SOURCE_PATH, @"C:\Users\ann\item.json");
            string staged = Path.Combine(recallDir, "item.json");

            // The text after '|' is the restored item path; the staged file is recallDir plus op's
            // file name.
            IRetrieveResult result = recallService.Retrieve(query, recallDir + "|restored", "user-guid");

            Assert.Equal(new[] { "application/octet-stream", staged, staged, "0" },
                new[] { result.ContentType, result.FilePath, result.FileName, result.ErrorCode });
            Assert.Equal(content, File.ReadAllBytes(staged));

            File.Delete(Path.Combine("RecallStore", SOURCE_PATH));
            // With the source file gone, this call can only succeed by finding the file the first
            // call staged.
            Assert.Equal(staged, recallService.Retrieve(query, recallDir, "user-guid").FilePath);
        }

        [Fact]
        public void RetrieveThrowsWhenTheRestoreIsRefusedOrTheItemNameLeavesTheRecallFolder()
        {
            // No RecallStore file exists for this source path, so the restore is refused, and
            // Data["ErrorCode"] holds the int -1.
            InvalidOperationException refused = Assert.Throws<InvalidOperationException>(
                () => recallService.Retrieve(Query("App12:2:10:345:1", @"C:\Users\ann\missing.json"), recallDir, "user-guid"));
            Assert.Contains("App12:2:10:345:1", refused.Message);
            Assert.Equal(-1, refused.Data["ErrorCode"]);

            InvalidOperationException invalid = Assert.Throws<InvalidOperationException>(
                () => recallService.Retrieve(Query(SOURCE_PATH, ".."), recallDir, "user-guid"));
            Assert.Equal("Invalid item name.", invalid.Message);
            Assert.Equal(-1, invalid.Data["ErrorCode"]);
        }

        [Fact]
        public void ParseParameterDecodesTheQueryString()
        {
            // The ag text encodes to base64 containing both '+' and '/', so decoding must swap '-'
            // and '_' back.
            RecallParameter parameter = recallService.ParseParameter(
                Query("App12:7:10:345:4096", @"C:\Users\ann\item.json") + "&ag=" + Encode("{3f2b>?}~guid??", Encoding.UTF8) + "&appid=42&sil=1");

            Assert.Equal(7, parameter.CommCellNumber);
            Assert.Equal(@"C:\Users\ann\item.json", parameter.OriginalPath);
            Assert.Equal("{3f2b>?}~guid??", parameter.AppGuid);
            Assert.Equal(42, parameter.AppId);
        }

        [Fact]
        public void ParseParameterDecodesUtf16AndTakesCommCell2WhenItIsNotANumber()
        {
            // ec=1 selects UTF-16LE decoding, and the non-numeric commcell field "cc" yields 2.
            RecallParameter parameter = recallService.ParseParameter(
                "ec=1&si=" + Encode("App12:cc:10:345:4096", Encoding.Unicode) + "&op=" + Encode(@"C:\Users\ann\résumé.json", Encoding.Unicode));

            Assert.Equal(2, parameter.CommCellNumber);
            Assert.Equal(@"C:\Users\ann\résumé.json", parameter.OriginalPath);
        }
    }
}
