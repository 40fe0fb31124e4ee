using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace CTHostInstaller.Tests
{
	/// <summary>
	/// Starts the built CTHostInstaller.exe under mono as a user would, with HOME and
	/// MONO_REGISTRY_PATH in a fresh temporary folder, and reads back its exit code, its standard
	/// output and the registry values.xml files that Mono writes.
	/// </summary>
	public class InstallerTests
	{
		/// <summary>
		/// The folder of the built exe: the test output sits in tests/bin/CONFIG/net10.0, the exe in
		/// src/bin/CONFIG/net48.
		/// </summary>
		static readonly string exeDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "src", "bin",
			new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net48")) + Path.DirectorySeparatorChar;

		/// <summary>
		/// The log folder that writeError uses; Mono and .NET both put CommonApplicationData at /usr/share.
		/// </summary>
		static readonly string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZenriDex", "logs");

		/// <summary>
		/// Runs the exe with the given arguments and returns its exit code and standard output.
		/// registry names MONO_REGISTRY_PATH; null puts it in the temporary home.
		/// </summary>
		static (int code, string output) Run(string home, string registry, params string[] args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono") { RedirectStandardOutput = true };
			psi.ArgumentList.Add(exeDir + "CTHostInstaller.exe");
			foreach (string arg in args)
				psi.ArgumentList.Add(arg);
			psi.Environment["HOME"] = home;
			psi.Environment["MONO_REGISTRY_PATH"] = registry ?? Path.Combine(home, "registry");
			psi.Environment["MONO_IOMAP"] = "all";

			using (Process proc = Process.Start(psi))
			{
				var output = proc.StandardOutput.ReadToEndAsync();
				if (!proc.WaitForExit(60000))
				{
					proc.Kill(true);
					Assert.Fail("CTHostInstaller.exe " + string.Join(" ", args) + " did not end within 60 s");
				}
				return (proc.ExitCode, output.Result);
			}
		}

		/// <summary>
		/// A fresh temporary folder.
		/// </summary>
		static string NewHome()
		{
			return Directory.CreateTempSubdirectory("cthost").FullName;
		}

		/// <summary>
		/// The default values of the four keys for one vendor path, such as "google/chrome":
		/// HKLM and HKCU, each with and without WOW6432Node. A missing key reads as null.
		/// </summary>
		static string[] ReadKeys(string home, string vendor)
		{
			string[] roots = { Path.Combine(home, "registry", "LocalMachine"), Path.Combine(home, ".mono", "registry", "CurrentUser") };
			return roots.SelectMany(root => new[] { "software/wow6432node/", "software/" }.Select(sub =>
			{
				string file = Path.Combine(root, sub + vendor + "/nativemessaginghosts/com.zenridex.zenridex/values.xml");
				return File.Exists(file) ? XDocument.Load(file).Root.Elements("value").Single(v => (string)v.Attribute("name") == "").Value : null;
			})).ToArray();
		}

		[Theory]
		[InlineData("msedge", "microsoft/edge", "CTMsgHostEdge.json")]
		[InlineData("chrome", "google/chrome", "CTMsgHostChrome.json")]
		[InlineData("sidekick", "sidekick", "CTMsgHostChrome.json")]
		[InlineData("firefox", "mozilla/firefox", "CTMsgHostFirefox.json")]
		public void RegistersTheManifestBesideTheExeInFourKeys(string browser, string vendor, string manifest)
		{
			string home = NewHome();

			Assert.Equal(0, Run(home, null, browser, "false").code);
			Assert.Equal(Enumerable.Repeat(exeDir + manifest, 4), ReadKeys(home, vendor));
		}

		[Fact]
		public void KillLeavesABrowserFromAnotherFolderRunning()
		{
			string home = NewHome();
			string fake = Path.Combine(home, "chrome");
			File.Copy("/bin/sleep", fake);

			using (Process browser = Process.Start(fake, "60"))
			{
				try
				{
					Assert.Equal(0, Run(home, null, "chrome", "true").code);
					Assert.False(browser.HasExited);
					Assert.Equal(Enumerable.Repeat(exeDir + "CTMsgHostChrome.json", 4), ReadKeys(home, "google/chrome"));
				}
				finally
				{
					browser.Kill();
				}
			}
		}

		[Theory]
		[InlineData("chrome")]
		[InlineData("Chrome", "false")]
		public void RefusesOtherArgumentCountsAndUnknownNames(params string[] args)
		{
			string home = NewHome();

			Assert.Equal(0, Run(home, null, args).code);
			Assert.Equal(new string[4], ReadKeys(home, "google/chrome"));
		}

		/// <summary>
		/// Runs a registration that fails: a MONO_REGISTRY_PATH that is a plain file makes the first
		/// HKLM CreateSubKey throw. Returns the exit code, standard output and that file's path,
		/// which the exception's message names.
		/// </summary>
		static (int code, string output, string registry) RunFailing()
		{
			string home = NewHome();
			string registry = Path.Combine(home, "registry-file");
			File.WriteAllText(registry, "");
			(int code, string output) = Run(home, registry, "msedge", "false");
			return (code, output, registry);
		}

		[Fact]
		public void AFailedRegistrationIsLoggedAndEndsWithZero()
		{
			string logFile = Path.Combine(logDir, "error.log");

			// No log folder yet: it is created, and the entry is the only one.
			if (Directory.Exists(logDir))
				Directory.Delete(logDir, true);
			var run = RunFailing();
			Assert.Equal(0, run.code);
			string[] entry = File.ReadAllLines(logFile);
			Assert.Equal(2, entry.Length);
			Assert.StartsWith("Host [", entry[0]);
			Assert.Contains(run.registry, entry[1]);

			// A log over 1,000,000 bytes is overwritten by the next entry.
			File.WriteAllText(logFile, new string('x', 1000001));
			run = RunFailing();
			Assert.Equal(0, run.code);
			entry = File.ReadAllLines(logFile);
			Assert.Equal(2, entry.Length);
			Assert.Contains(run.registry, entry[1]);

			// A folder at the log file's path: the logging failure goes to standard output.
			File.Delete(logFile);
			Directory.CreateDirectory(logFile);
			try
			{
				run = RunFailing();
				Assert.Equal(0, run.code);
				Assert.StartsWith("Host [", run.output);
				Assert.Contains(logFile, run.output);
			}
			finally
			{
				Directory.Delete(logFile);
			}
		}
	}
}
