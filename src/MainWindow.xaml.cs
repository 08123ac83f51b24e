/*
 * Window that runs an update: it waits for the process whose id is the last command-line argument
 * to exit, then extracts the zip named by the argument before it. It copies the extracted files
 * into the folder above the updater's own folder, deletes the zip and the extracted folder, and
 * shows the installed version. The user can then start Word or close.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;


namespace WordUpdater
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            try
            {
                // The async method runs synchronously up to its first await, so the process wait
                // and InitializeComponent happen inside this constructor. Any later failure is
                // shown on the UI thread by the fault-only continuation.
                StartInstallNewVersion().ContinueWith(t => Dispatcher.Invoke(() => MessageBox.Show(t.Exception.InnerException.Message)), TaskContinuationOptions.OnlyOnFaulted);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public async Task StartInstallNewVersion()
        {
            //获取命令行参数
            string[] args = Environment.GetCommandLineArgs();
            // The zip path comes second to last and the process id last; a non-numeric id makes
            // int.Parse throw and fault the task.
            string zipPath = args[args.Length - 2];
            int mainProcessId = int.Parse(args[args.Length - 1]);
            string targerDirectory="";

            //等待主程序完全关闭，再执行更新
            try
            {
                // GetProcessById throws ArgumentException when no such process is running, which
                // means the main program has already exited.
                Process process = Process.GetProcessById(mainProcessId);
                process.WaitForExit();
            }
            catch (ArgumentException)
            {
            }

            InitializeComponent();
            WindowBorder.PreviewMouseLeftButtonDown += Window_PreviewMouseLeftButtonDown;
            //获取目标文件夹
            DirectoryInfo parent = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent;
            if (parent!=null)
            {
                // If there is no parent, the target stays empty and the copied paths resolve
                // against the current working directory.
                targerDirectory = parent.FullName + "\\";
            }
            VersionUpdater helper = new VersionUpdater();
            string sourcePath = await helper.PackageUncompress(zipPath);
            await helper.CopyAsstesToTarget(sourcePath, targerDirectory);
            //删除临时文件
            File.Delete(zipPath);
            Directory.Delete(sourcePath,true);
            await Task.Delay(500);
            this.Dispatcher.Invoke(() =>
            {
                BtnClose.Visibility = Visibility.Visible;
                BtnUseNow.IsEnabled = true;
                txtTitle.Text = "安装完毕";
                // This assumes the file name ends in a five-character version plus ".zip", for
                // example "Word_1.2.3.zip" gives "1.2.3".
                string version = zipPath.Substring(zipPath.Length - 9, 5);
                txtsubTitle.Text = "欢迎使用最新版本 v" + version;
            });
               
        }
        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove(); // 允许拖动窗口
        }

        public void Accept_Click(object sender, RoutedEventArgs e)
        {
            OpenWord();
            Application.Current.Shutdown();
        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        private void OpenWord()
        {
            string registryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                if (key == null)
                {
                    return;
                }

                // The key's default (unnamed) value holds the full path to Winword.exe; without
                // it, nothing is started.
                object value = key.GetValue(""); 
                if (value == null)
                {
                    return;
                }
                
                Process.Start(value.ToString());
            }
        }
    }
}
