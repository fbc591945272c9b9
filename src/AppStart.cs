/*
 * Starts an updater executable found beside the launcher and then the main program, passing a
 * remote debugging address on when one is given. A first argument of "I" skips both. On Windows
 * versions before NT 6, it first swaps an XP-specific library over the regular one so the main
 * program loads it. The process ends through Environment.Exit(0) on every path, whether or not the
 * launches succeed.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace AlsaTra.AppUpdater
{
    /// <summary>
    /// 程序启动类
    /// </summary>
    public static class AppStart
    {
        /// <summary>
        /// 程序启动
        /// </summary>
        /// <param name="args">I：调试，不运行升级程序；含 COM：远程调试地址，传给主程序</param>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                bool isDebug = false;
                // Only the first argument is checked, and case is ignored, so "i" also selects
                // debug mode and nothing is started.
                if (args.Length > 0 && args[0] != null && args[0].ToUpper() == "I")
                {
                    isDebug = true; 
                }



                string strDebugUrl = "";//远程调试
                // The whole first argument, not just its "COM" part, is forwarded to the main
                // program; any other argument leaves the address empty.
                if (args.Length > 0 && args[0] != null && args[0].ToUpper().Contains("COM"))
                {
                    strDebugUrl = args[0];
                }

                if (isDebug)//调试不运行升级
                {
                    Environment.Exit(0);
                }
                else
                {
                    // The updater is not awaited, so it runs alongside the main program launched
                    // next.
                    RunUpdateExe();

                    RunExe(strDebugUrl);

                   
                }



            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// 运行更新程序
        /// </summary>
        private static void RunUpdateExe() 
        {
            try
            {
                var updater = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenrarenUpdater.exe");
                if (File.Exists(updater))
                {
                    // Any failure to start the updater is swallowed here, so the main program is
                    // still launched.
                    Process.Start(updater);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 运行主程序
        /// </summary>
        private static void RunExe(string strDebugUrl)
        {
            try
            {
            

                var exePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AlsaTra.exe");
                if (!String.IsNullOrEmpty(exePath) && File.Exists(exePath))
                {
                    //XP 适配  
                    if (!IsWin7System)
                    {
                        // If the XP library is present, it replaces the regular one by
                        // delete-then-move; once moved, the XP file is gone, so later runs skip
                        // this step.
                        var xp = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "velnera.base.NetDimension.NanUI.XP.dll");
                        var old = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "velnera.base.NetDimension.NanUI.dll");
                        if (File.Exists(xp))
                        {
                            if (File.Exists(old))
                            {
                                File.Delete(old);
                            }
                            File.Move(xp, old);
                        }

                    }



                    // An empty debug address starts the main program with no arguments.
                    Process.Start(exePath, strDebugUrl);
                }



                

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,"错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The launcher exits here, so control never returns to Main.
                Environment.Exit(0);
            }
        }

        public static bool IsWin7System
        {
            get
            {
                var os = Environment.OSVersion;
                // Major version 6 and above means Vista or later, not only Windows 7; XP reports
                // 5.x and takes the library swap.
                return os.Platform == PlatformID.Win32NT && os.Version.Major >= 6;
            }
        }
    }
}
