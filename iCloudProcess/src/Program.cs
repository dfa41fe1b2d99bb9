/*
 * Start of the cloud process: iCloudProcess.exe <pipe name> <account> <password> <task> [<backup id>],
 * task = login | backups | decrypt. Signs in; for backups and decrypt then lists the backups, and
 * for decrypt decrypts the given backup's files. Every result goes to the parent over the pipe.
 * The engine is driven from a worker thread, so GetICloudInfoSuccess re-queues itself on MainPage.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using DrFone.DrFonePipe;

namespace DrFone.iCloudProcess
{
    public delegate int BeginInvokeDelegate();

    public static class Program
    {
        public static Form MainPage;

        [STAThread]
        public static void Main(string[] args)
        {
            NamedPipeApi.PipeName = args[0];
            MainPage = new Form();
            MainPage.Text = "iCloudProcess";
            MainPage.ShowInTaskbar = false;
            MainPage.Shown += delegate
            {
                Thread worker = new Thread(delegate () { Run(args); });
                worker.IsBackground = true;
                worker.Start();
            };
            Application.Run(MainPage);
            ICloudManager.Instance.Dispose();
        }

        private static void Run(string[] args)
        {
            ICloudManager manager = ICloudManager.Instance;
            string task = args[3];
            if (manager.Login(args[1], args[2], new LoginDelegate()) && task != "login"
                && manager.GetBackupInfo(new GetBackupInfoDelegate()) && task == "decrypt")
            {
                // 等界面线程先发出备份列表，再开始解密
                MainPage.Invoke(new MethodInvoker(delegate { }));
                manager.DecryptionFils(args[4], new DecryptionDelegate());
            }
            MainPage.BeginInvoke(new MethodInvoker(MainPage.Close));
        }
    }
}
