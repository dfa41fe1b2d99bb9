/*
 * Forwards sign-in results to the main application over the named pipe: success with no payload, a
 * verification failure with its error code, or a network error with the HTTP code, connection
 * error code and detail text. Each result is wrapped in a ResponeiCloudDataPackage inside a
 * DataPackage and sent from the calling thread.
 */
using DrFone.DrFonePipe;
using System.Diagnostics;

namespace DrFone.iCloudProcess
{
    class LoginDelegate : ILoginDelegate
    {
        #region ILoginDelegate 成员

        public int LoginSuccessful()
        {
            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.RDT_LoginSuccessful;
            dataPackage.Data = null;
            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            NamedPipeApi.SendDataPackpage(sendingPackage,false);
            // Unlike DecryptionDelegate, the trace line here is written only after the send
            // returns.
            Trace.WriteLine("RDT_LoginSuccessful");
            return 0;
        }

        public int VerifyFailure(uint errorCode)
        {
            // VerifyFailure here names the payload class, not this method; only its ErrorCode is
            // filled.
            VerifyFailure verifyFail = new VerifyFailure();
            verifyFail.ErrorCode = errorCode;

            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.R_VerifyFailure;
            dataPackage.Data = verifyFail;

            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
            Trace.WriteLine("RDT_LoginVerifyFailure");
            return 0;
        }

        public int NetworkError(uint httpRespondCode, uint connectErrorCode, string detailString)
        {
            NetworkError networkError = new NetworkError();
            networkError.HttpRespondCode = httpRespondCode;
            networkError.ConnectErrorCode = connectErrorCode;
            networkError.DetailString = detailString;

            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            // Uses the same R_networkError tag as the backup-info delegate, and the payload has no
            // field naming the step, so the package alone does not show that sign-in was what
            // failed.
            dataPackage.DataType = ResponeiCloudDataType.R_networkError;
            dataPackage.Data = networkError;

            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
            Trace.WriteLine("RDT_LoginNetworkError");
            return 0;
        }

        #endregion
    }
}
