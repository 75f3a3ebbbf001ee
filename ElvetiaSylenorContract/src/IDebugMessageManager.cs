/*
 * Contract for debug messages at an error level, a warning that asks whether to exit, a forced
 * exchange file per project and service, and checks of the debugging and developing modes.
 */
using System;

namespace Elvetia.Sylenor.Contract
{
    public interface IDebugMessageManager
    {
        void MsgDbg(String functionName, String message, Utility.Tools.ErrorLevelTypes erroLevelType);

        void MsgDbg(String message, Utility.Tools.ErrorLevelTypes erroLevelType, string functionName = "", string sourceFilePath = "", int sourceLineNumber = 0);

        Boolean ShowWarningAndAskConfirmationToExit(String messageHeader, String messageBody, String title, Boolean isDebugMessage);

        String GetForcedExchangeFile(String projectId, String servizio, Boolean getResponseType = true);

        Boolean IsMwDebugging();

        Boolean IsGateDebugging();

        Boolean IsGateDeveloping();
    }
}
