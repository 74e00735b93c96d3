/* Stand-in for the native recall interface (RecallInterface.dll), the backup system's restore service,
 * which is not in this repository. It "restores" an item by copying the file named exactly as the
 * source path from the folder RecallStore in the current directory to the destination path. */
#include <stdio.h>

int RecallInterface_Retrieve(const char *evMgrCClient, const char *userGUID, const char *inSourcePath,
                             const char *inDestinationPath, int inCommCellID, int inAppType,
                             const char *originalPath, int isGuid, const char *appGuid, int appId,
                             const char *evMgrCClientName, char *outFailureReason,
                             int bSkipIndexLookup, int recallReqOptions)
{
    char storePath[4096];
    char buffer[65536];
    size_t count;
    int copied = 0;
    FILE *source;
    FILE *destination;

    snprintf(storePath, sizeof storePath, "RecallStore/%s", inSourcePath);
    source = fopen(storePath, "rb");
    if (source == NULL)
    {
        snprintf(outFailureReason, 2048, "Item [%s] was not found in the recall store.", inSourcePath);
        return 0;
    }
    destination = fopen(inDestinationPath, "wb");
    if (destination != NULL)
    {
        while ((count = fread(buffer, 1, sizeof buffer, source)) > 0 && fwrite(buffer, 1, count, destination) == count)
        {
        }
        copied = !ferror(source) && !ferror(destination);
        copied = fclose(destination) == 0 && copied;
    }
    fclose(source);
    if (!copied)
    {
        remove(inDestinationPath);
        snprintf(outFailureReason, 2048, "Item [%s] could not be staged at [%s].", inSourcePath, inDestinationPath);
    }
    return copied;
}
