using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace CTHostInstaller
{
	/// <summary>
	/// Invisible form whose Load handler does all the work. It registers the native messaging host
	/// for one browser, optionally closes that browser, and ends the process. Exit code 0 means it
	/// finished without closing anything. Exit code 1 means at least one browser process was
	/// closed. The 8x8 size, minimized state and missing control box, icon and taskbar button keep
	/// the window out of sight, and Load ends the process before the form is first displayed.
	/// </summary>
	public class Main : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public Main()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// true means a Dispose call, so managed components are released. false means
			// finalization, where only the base class cleans up.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base form must always run its own cleanup, whichever path was taken above.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(8, 8);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "Main";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.Main_Load);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Expects two arguments: a browser name and a kill flag. The steps run in a fixed order:
		/// the ComSpec check, then four registry writes, then the optional kill. Because
		/// registration comes first, a failed registry write throws before any browser is closed.
		/// Every exception from these steps goes to writeError.
		/// </summary>
		private void Main_Load(object sender, EventArgs e)
		{
			try
			{
                // GetCommandLineArgs puts the executable path at index 0, so a length of 3 means
                // exactly two user arguments. Any other count skips both registration and killing,
                // and the process still exits with 0.
                if (Environment.GetCommandLineArgs().Length == 3)
                {
                    string[] args = Environment.GetCommandLineArgs();

                    // 1 browser type 2 should we kill
                    string browser = args[1], kill = args[2];

                    // BaseDirectory ends in a backslash, so the concatenations below need no
                    // separator. For example, "C:\App\" + "CTMsgHostEdge.json" gives
                    // "C:\App\CTMsgHostEdge.json". The manifest files are therefore looked up next
                    // to this executable.
                    String appDir = AppDomain.CurrentDomain.BaseDirectory;

                    // Only the machine-scope value is checked, so a ComSpec set just for the user
                    // or the process does not count. Setting a machine-scope variable writes under
                    // HKLM and needs administrator rights. If it throws, the catch logs the error
                    // and no registry key is written, because this step runs before the switch.
                    if (Environment.GetEnvironmentVariable("ComSpec", EnvironmentVariableTarget.Machine) == null)
                    {
                        Environment.SetEnvironmentVariable("ComSpec", Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\system32\\cmd.exe", EnvironmentVariableTarget.Machine);
                    }

                    // The match is exact and case-sensitive. An unknown or differently cased name
                    // such as "Chrome" registers nothing, and the process exits with 0.
                    switch (browser)
                    {
                        case "msedge":
                            {
                                RegistryKey key;
                                // Every case writes one manifest path to four keys: HKLM and HKCU,
                                // each with and without WOW6432Node. The last key segment is the
                                // native messaging host name, and the default value (empty name)
                                // holds the manifest path. CreateSubKey opens a key that already
                                // exists, so running this again overwrites the value. HKLM is
                                // written first, so without write access there the first call
                                // throws before any HKCU key is touched. A failure partway through
                                // leaves the earlier keys in place.
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                // The flag is compared case-sensitively with "true". Values such
                                // as "True", "1" or "yes" register the host but close nothing.
                                if (kill == "true")
                                {
                                    bool killed = false;
                                    // GetProcessesByName takes the name without ".exe". It can
                                    // return an empty array, and then killed stays false and the
                                    // case breaks normally.
                                    Process[] procs = Process.GetProcessesByName("msedge");
                                    foreach (Process proc in procs)
                                    {
                                        // Reading MainModule can throw if the process exited after
                                        // it was enumerated, or if this process may not inspect it
                                        // (access denied or a different bitness). The empty catch
                                        // skips that process, and it does not count toward killed.
                                        // The remaining processes are still checked.
                                        try
                                        {
                                            // Edge stable, Beta and Dev all run as msedge.exe, so
                                            // only the folder suffix tells them apart. For
                                            // example, "C:\Program Files (x86)\Microsoft\Edge
                                            // Beta\Application\msedge.exe" lowercases to a path
                                            // ending in "\edge beta\application\msedge.exe". That
                                            // path fails this test, so the msedge case leaves Beta
                                            // running.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\microsoft\edge\application\msedge.exe"))
                                            {
                                                // Kill returns once termination has been requested
                                                // and does not wait for the process to end. Some
                                                // matched processes may still be alive when
                                                // Environment.Exit(1) runs.
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    // Exit code 1 means at least one Kill call returned without
                                    // throwing. Exit ends the process here, so Exit(0) below is
                                    // not reached on this path. If nothing matched, the case
                                    // breaks and the process exits with 0.
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the same Edge keys and manifest as msedge. Only the process
                        // filter differs.
                        case "msedgebeta":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    // Beta also runs as msedge, so it is enumerated here and
                                    // narrowed by the "edge beta" folder in the suffix.
                                    Process[] procs = Process.GetProcessesByName("msedge");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\microsoft\edge beta\application\msedge.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the same Edge keys and manifest as msedge. Only the process
                        // filter differs.
                        case "msedgedev":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostEdge.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("msedge");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // The "edge dev" folder keeps stable and Beta
                                            // processes, which share this process name, out of the
                                            // match.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\microsoft\edge dev\application\msedge.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the Chrome manifest under Google\Chrome in both hives. The
                        // chromebeta and chromedev cases write exactly the same keys and value;
                        // only their process filters differ.
                        case "chrome":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("chrome");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Any path ending in
                                            // "\google\chrome\application\chrome.exe" matches,
                                            // whatever its parent folders. Beta and Dev end in
                                            // "\chrome beta\..." and "\chrome dev\...", so they
                                            // are not closed here.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\google\chrome\application\chrome.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "chromebeta":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("chrome");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // The "chrome beta" folder separates this channel from
                                            // stable and Dev, which share the process name chrome.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\google\chrome beta\application\chrome.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "chromedev":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("chrome");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // The "chrome dev" folder separates this channel from
                                            // stable and Beta, which share the process name
                                            // chrome.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\google\chrome dev\application\chrome.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the same Google\Chrome key paths and Chrome manifest as the
                        // chrome case. The three Brave cases differ only in their process filter.
                        case "brave":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("brave");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Matches only the stable folder "brave-browser". A
                                            // path ending in
                                            // "\brave-browser-beta\application\brave.exe" does not
                                            // end with this suffix.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\bravesoftware\brave-browser\application\brave.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "bravebeta":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("brave");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Brave Beta shares the process name brave and is told
                                            // apart by the "brave-browser-beta" folder.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\bravesoftware\brave-browser-beta\application\brave.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "bravenightly":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("brave");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Unlike the other two Brave suffixes, this one has no
                                            // "\bravesoftware" segment. Any parent folder chain
                                            // that ends in
                                            // "\brave-browser-nightly\application\brave.exe"
                                            // matches.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\brave-browser-nightly\application\brave.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the Firefox manifest under Mozilla\Firefox in both hives. The
                        // firefoxdev, firefoxnightly, librewolf, zen, floorp and mullvad cases
                        // write exactly the same keys and value.
                        case "firefox":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("firefox");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // The path is lowercased once and tested against two
                                            // install layouts. For example, "C:\Program
                                            // Files\Mozilla Firefox\firefox.exe" matches the
                                            // first, and a path ending "\Firefox Package
                                            // Root\firefox.exe" matches the second. Developer
                                            // Edition and Nightly sit in other folders, so they
                                            // are left running.
                                            var path = proc.MainModule.FileName.ToLower();

                                            if (path.EndsWith(@"\mozilla firefox\firefox.exe") || path.EndsWith(@"\firefox package root\firefox.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "firefoxdev":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    // Developer Edition shares the process name firefox, so only
                                    // its folder suffix separates it from stable and Nightly.
                                    Process[] procs = Process.GetProcessesByName("firefox");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\firefox developer edition\firefox.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "firefoxnightly":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("firefox");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Nightly shares the process name firefox, so only its
                                            // folder suffix separates it from stable and Developer
                                            // Edition.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\firefox nightly\firefox.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // The four Opera cases write the same Google\Chrome keys and Chrome
                        // manifest as the chrome case. They all enumerate the process name opera
                        // and differ only in the folder named in the pattern.
                        case "opera":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("opera");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            Regex opera = new Regex(@".*\\opera\\.*\\opera.exe");

                                            if (opera.IsMatch(proc.MainModule.FileName.ToLowerInvariant()))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "operabeta":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("opera");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Same shape as the opera pattern, but the folder must
                                            // be exactly "opera beta".
                                            Regex opera = new Regex(@".*\\opera beta\\.*\\opera.exe");

                                            if (opera.IsMatch(proc.MainModule.FileName.ToLowerInvariant()))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "operadev":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("opera");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Same shape as the opera pattern, but the folder must
                                            // be exactly "opera developer".
                                            Regex opera = new Regex(@".*\\opera developer\\.*\\opera.exe");

                                            if (opera.IsMatch(proc.MainModule.FileName.ToLowerInvariant()))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "operagx":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("opera");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Same shape as the opera pattern, but the folder must
                                            // be exactly "opera gx". This keeps the GX edition
                                            // apart from plain Opera, which shares the process
                                            // name.
                                            Regex opera = new Regex(@".*\\opera gx\\.*\\opera.exe");

                                            if (opera.IsMatch(proc.MainModule.FileName.ToLowerInvariant()))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the same Google\Chrome keys and Chrome manifest as the chrome
                        // case.
                        case "vivaldi":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("vivaldi");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\vivaldi\application\vivaldi.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "sidekick":
                            {
                                RegistryKey key;
                                // This is the only case that points the Chrome manifest at its own
                                // vendor key, Sidekick, instead of Google\Chrome. All four writes
                                // follow that path in both hives.
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("sidekick");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\sidekick\application\sidekick.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // The process name is librewolf. The keys are the same Mozilla\Firefox
                        // ones as in the firefox case.
                        case "librewolf":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("librewolf");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Accepts the same two install layouts as the firefox
                                            // case: a plain "librewolf" folder or "librewolf
                                            // package root". MainModule is read once for each
                                            // test.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\librewolf\librewolf.exe") || proc.MainModule.FileName.ToLower().EndsWith(@"\librewolf package root\librewolf.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the same Google\Chrome keys and Chrome manifest as the chrome
                        // case.
                        case "arc":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("arc");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Matches a path with a folder whose name starts with
                                            // "thebrowsercompany.arc_" and has arc.exe somewhere
                                            // below it. The first dot is escaped, so it must be a
                                            // literal dot. For example, "c:\program
                                            // files\windowsapps\thebrowsercompany.arc_x\arc.exe"
                                            // matches.
                                            Regex arc = new Regex(@".*\\thebrowsercompany\.arc_.*\\arc.exe");

                                            if (arc.IsMatch(proc.MainModule.FileName.ToLowerInvariant()))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "zen":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("zen");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Matches only an executable directly inside a folder
                                            // named "zen browser".
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\zen browser\zen.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the same Google\Chrome keys and Chrome manifest as the chrome
                        // case.
                        case "ecosia":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    // The process name "ecosiabrowser" differs from the case label
                                    // "ecosia". Both the name here and the folder suffix below
                                    // must match.
                                    Process[] procs = Process.GetProcessesByName("ecosiabrowser");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\ecosiabrowser\application\ecosiabrowser.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        // Writes the same Google\Chrome keys and Chrome manifest as the chrome
                        // case.
                        case "comet":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostChrome.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("comet");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // The suffix requires the
                                            // "perplexity\comet\application" folder chain, so a
                                            // comet.exe elsewhere is not closed.
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\perplexity\comet\application\comet.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "floorp":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    Process[] procs = Process.GetProcessesByName("floorp");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            // Matches only an executable directly inside a folder
                                            // named "ablaze floorp".
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\ablaze floorp\floorp.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                        case "mullvad":
                            {
                                RegistryKey key;
                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                                key.SetValue("", appDir + "CTMsgHostFirefox.json");
                                key.Close();

                                if (kill == "true")
                                {
                                    bool killed = false;
                                    // The process name "mullvadbrowser" differs from the case
                                    // label "mullvad". The suffix also requires the
                                    // "mullvad\mullvadbrowser\release" folder chain.
                                    Process[] procs = Process.GetProcessesByName("mullvadbrowser");
                                    foreach (Process proc in procs)
                                    {
                                        try
                                        {
                                            if (proc.MainModule.FileName.ToLower().EndsWith(@"\mullvad\mullvadbrowser\release\mullvadbrowser.exe"))
                                            {
                                                proc.Kill();
                                                killed = true;
                                            }
                                        }
                                        catch (Exception) { }
                                    }
                                    if (killed)
                                        Environment.Exit(1);
                                }
                                break;
                            }
                    }
                }
            }
			catch (Exception ex)
			{
				// Only the exception message is logged. The stack trace and the browser argument
				// are not recorded.
				writeError( ex );
			}
			// Reached after a case breaks, after an unknown browser name, when the argument
			// count is not two, or after an exception has been logged. It ends the process from
			// inside Load, before the form is shown.
			Environment.Exit(0);
		}

		/// <summary>
		/// Writes one timestamped entry to the shared error log and creates the log folder when it
		/// is missing. A failure here never propagates, because it falls back to standard output.
		/// </summary>
		private void writeError(Exception e)
		{
			// CommonApplicationData is shared by all users. For example, the log folder resolves
			// to "C:\ProgramData\ZenriDex\logs" on a typical install.
			String logDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ZenriDex\\logs";
			String logFile = logDir + "\\error.log";
			bool append = true;

			try
			{
				if(System.IO.Directory.Exists(logDir))
				{
					// Once the file is larger than 1,000,000 bytes, the next entry overwrites it
					// instead of appending. The log therefore holds at most about 1 MB plus one
					// entry, and all older entries are lost at that point.
					if(System.IO.File.Exists(logFile) && (new System.IO.FileInfo(logFile)).Length > 1000000)
						append = false;

					// DateTime.ToString() uses the current culture, so the timestamp format
					// depends on the machine's regional settings. The using block closes the file
					// after each entry, which releases it for other writers.
					using(System.IO.StreamWriter sw = new System.IO.StreamWriter(logFile, append))
						sw.WriteLine("Host [" + System.DateTime.Now.ToString() + "]" + System.Environment.NewLine + e.Message);
				}
				else
				{
					// In this branch the folder did not exist, so the file cannot exist either,
					// and opening it in append mode just creates it. CreateDirectory also creates
					// any missing parent folders.
					System.IO.Directory.CreateDirectory(logDir);

					using(System.IO.StreamWriter sw = new System.IO.StreamWriter(logFile, append))
						sw.WriteLine("Host [" + System.DateTime.Now.ToString() + "]" + System.Environment.NewLine + e.Message);
				}
			}
			catch(Exception ex)
			{
				// Used when the log cannot be written, for example without write access to the
				// shared folder. It reports this logging failure, not the original exception. If
				// the process has no console, the output is lost unless standard output is
				// redirected.
				System.Console.WriteLine("Host [" + System.DateTime.Now.ToString() + "]" + System.Environment.NewLine + ex.Message);
			}
		}
	}
}
