using System;
using System.Windows.Forms;

namespace CTHostInstaller
{
	/// <summary>
	/// Entry point: runs the invisible Main form, whose Load handler does all the work.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new Main());
		}
	}
}
