/*
 * Forwards file decryption events to the main application over the named pipe. Begin and success
 * send only a type tag, failure adds an error code, and each message is wrapped in a
 * ResponeiCloudDataPackage inside a DataPackage and sent from the calling thread; progress reports
 * are dropped.
 */
using System.Diagnostics;
using DrFone.DrFonePipe;

namespace DrFone.iCloudProcess
{
    class DecryptionDelegate : IDecryptionFilsDelegate
    {
        #region IDecryptionFilsDelegate 成员

        public int BeginDecryptionFils()
        {
            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.RDT_BeginDecryptionFils;
            // Data is null because the type tag alone tells the receiver that decryption started;
            // the success message does the same.
            dataPackage.Data = null;
            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            // The trace line is written before the send, so it appears even if sending throws.
            Trace.WriteLine("RDT_BeginDecryptionFils");
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
            return 0;
        }

        public int DecryptionFilsSuccessful()
        {
            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.RDT_DecryptionFilsSuccessful;
            dataPackage.Data = null;
            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            Trace.WriteLine("RDT_DecryptionFilsSuccessful");
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
            return 0;
        }

        public int DecryptionFilsFailure(uint errorCode)
        {
            VerifyFailure verifyFail = new VerifyFailure();
            verifyFail.ErrorCode = errorCode;

            ResponeiCloudDataPackage dataPackage = new ResponeiCloudDataPackage();
            dataPackage.DataType = ResponeiCloudDataType.RDT_DecryptionFilsFailure;
            dataPackage.Data = verifyFail;
            DataPackage sendingPackage = new DataPackage();
            sendingPackage.DataType = PipeDataType.ICloudDataPackage;
            sendingPackage.Data = dataPackage;
            Trace.WriteLine("RDT_DecryptionFilsFailure");
            NamedPipeApi.SendDataPackpage(sendingPackage, false);
           return 0;
        }

        /// <summary>
        /// Progress values are ignored and nothing is sent, so the main application sees only begin
        /// and end events.
        /// </summary>
        public void DecryptionProgress(uint nProgress)
        {
        }

        #endregion
    }
}
