/*
 * Contract for writing debug text to log files, under a relative name or as request and response
 * logs per project and service.
 */
using System;

namespace Elvetia.Sylenor.Contract
{
    public interface IDebugLogManager
    {
        void Log(string logString, string relFileName, bool bGetUniqueFilename);

        void LogRequest(String logString, String project, String service, Boolean bGetUniqueFilename, String fileExt = ".xml");

        void LogResponse(String logString, String project, String service, Boolean bGetUniqueFilename, String fileExt = ".xml");
    }
}
