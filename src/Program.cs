/*
 * Runs the message loop on a new FormMain until it closes.
 */
using System;
using System.Windows.Forms;

namespace Mike_for_NoraGateway
{
	static class Program
	{
		[STAThread()]
		static void Main()
		{
			Application.Run(new FormMain());
		}
	}
}
