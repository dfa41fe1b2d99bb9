/*
 * Stand-in for the outside pipe library (DrFone.DrFonePipe): sends a DataPackage to the parent
 * application over a named pipe. Each package is one connection: connect, serialize the package
 * with BinaryFormatter, close. The pipe's name is set by the process's start (PipeName).
 * Under Mono on Linux, System.IO.Pipes works (a Unix socket /tmp/CoreFxPipe_<name>); the parent
 * keeps a second server instance listening while it reads one, so that no connection is lost.
 */
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace DrFone.DrFonePipe
{
    public static class NamedPipeApi
    {
        /// <summary>管道名，由进程启动时（命令行参数）设置</summary>
        public static string PipeName;

        /// <summary>连接父程序的等待时间（毫秒）</summary>
        public static int ConnectTimeout = 5000;

        /// <summary>
        /// isAsync 为 false 时在调用线程上发送，发送完才返回；为 true 时交给线程池发送。
        /// 父程序不在时 Connect 超时抛出 TimeoutException。
        /// </summary>
        public static void SendDataPackpage(DataPackage package, bool isAsync)
        {
            if (isAsync)
            {
                ThreadPool.QueueUserWorkItem(delegate { Send(package); });
                return;
            }
            Send(package);
        }

        private static void Send(DataPackage package)
        {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out))
            {
                pipe.Connect(ConnectTimeout);
                new BinaryFormatter().Serialize(pipe, package);
                pipe.Flush();
            }
        }
    }
}
