/*
 * Tests FormMain as a user would meet it. Each test starts with no settings file beside the exe,
 * optionally writes a LASTRELOAD line, and shows a new form. It then checks the reload timer's
 * interval and state and the tray icon's visibility and balloon text. Timer ticks and tray double
 * clicks are raised by calling the controls' protected On methods through reflection. The About
 * dialog is driven from its Shown event.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mike_for_NoraGateway.My;
using Xunit;

namespace Mike_for_NoraGateway.Tests
{
	/// <summary>
	/// Each test launches FormMain as Application.Run would show it, with the settings file
	/// beside the running exe. One class, so the tests never share the file at once.
	/// </summary>
	public class FormMainTests : IDisposable
	{
		/// <summary>
		/// Timer intervals in milliseconds: 3,600,000 is the normal reload period.
		/// </summary>
		private const int HOUR = 60 * 60 * 1000;
		/// <summary>
		/// 1,800,000 is the fixed wait used when the last launch was under half an hour ago.
		/// </summary>
		private const int HALF_HOUR = 30 * 60 * 1000;
		private const string WAIT_BALLOON = "前回の起動から時間が経過してないニャン.レピーターリストは時間がたってからリロードするニャン.";
		private static readonly string SettingsPath = Path.Combine(Application.StartupPath, "mike_settings.ini");

		public FormMainTests()
		{
			File.Delete(SettingsPath);
		}

		public void Dispose()
		{
			File.Delete(SettingsPath);
		}

		private static FormMain Launch()
		{
			var form = new FormMain();
			form.Show();
			return form;
		}

		private static void WriteSettings(string line)
		{
			File.WriteAllText(SettingsPath, line + "\r\n");
		}

		/// <summary>
		/// Writes a time the way the form is expected to store it; the invariant general format
		/// drops fractions of a second.
		/// </summary>
		private static string Saved(DateTime time)
		{
			return time.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Invokes a protected instance method such as OnTick by name, which raises that event as
		/// if the control had fired it.
		/// </summary>
		private static void Raise(object target, string method, EventArgs e)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { e });
		}

		[Fact]
		public void FirstLaunchCreatesEmptySettingsAndStartsHourlyTimer()
		{
			using (FormMain form = Launch()) {
				// A first launch leaves an empty file, not a missing one, or ReadAllLines would
				// throw.
				Assert.Empty(File.ReadAllLines(SettingsPath));
				Assert.True(form.TimerWebInterval.Enabled);
				Assert.Equal(HOUR, form.TimerWebInterval.Interval);
				Assert.False(form.NotifyIconMain.Visible);
			}
		}

		[Fact]
		public void RecentLaunchWaitsHalfAnHourAndOldLaunchReloads()
		{
			// Ten minutes ago is inside the half hour, so the form waits with the balloon shown.
			WriteSettings("LASTRELOAD=" + Saved(DateTime.Now.AddMinutes(-10)));
			using (FormMain form = Launch()) {
				Assert.Equal(WAIT_BALLOON, form.NotifyIconMain.BalloonTipText);
				Assert.True(form.NotifyIconMain.Visible);
				Assert.Equal(HALF_HOUR, form.TimerWebInterval.Interval);
				Assert.True(form.TimerWebInterval.Enabled);
			}
			// Thirty minutes ago no longer counts as recent: the hourly timer runs and no icon
			// shows.
			WriteSettings("LASTRELOAD=" + Saved(DateTime.Now.AddMinutes(-30)));
			using (FormMain form = Launch()) {
				Assert.Equal(HOUR, form.TimerWebInterval.Interval);
				Assert.False(form.NotifyIconMain.Visible);
			}
			// A value that is not a time reloads as on a first launch.
			WriteSettings("LASTRELOAD=yesterday");
			using (FormMain form = Launch()) {
				Assert.Equal(HOUR, form.TimerWebInterval.Interval);
				Assert.True(form.TimerWebInterval.Enabled);
				Assert.False(form.NotifyIconMain.Visible);
			}
		}

		[Fact]
		public void TickShowsBalloonAndWidensHalfHourToHour()
		{
			// Saved just now, so the form starts on the half-hour wait; one tick must reload and
			// widen it to an hour.
			WriteSettings("LASTRELOAD=" + Saved(DateTime.Now));
			using (FormMain form = Launch()) {
				Raise(form.TimerWebInterval, "OnTick", EventArgs.Empty);
				Assert.Equal("1時間経過したニャン.レピーターリストをリロードしたニャン.", form.NotifyIconMain.BalloonTipText);
				Assert.Equal(HOUR, form.TimerWebInterval.Interval);
			}
		}

		[Fact]
		public void CloseWritesLaunchTimeThatNextLaunchReadsBack()
		{
			// One second of slack, because the saved text has whole seconds. A launch at
			// 12:00:00.700 is saved as 12:00:00. That is earlier than a before of 12:00:00.500 but
			// not of 11:59:59.500.
			DateTime before = DateTime.Now.AddSeconds(-1);
			FormMain form = Launch();
			DateTime after = DateTime.Now;
			form.Close();
			string[] lines = File.ReadAllLines(SettingsPath);
			Assert.Single(lines);
			Assert.StartsWith("LASTRELOAD=", lines[0]);
			DateTime saved = DateTime.Parse(lines[0].Substring("LASTRELOAD=".Length), CultureInfo.InvariantCulture);
			Assert.InRange(saved, before, after);
			using (FormMain next = Launch()) {
				Assert.Equal(WAIT_BALLOON, next.NotifyIconMain.BalloonTipText);
				Assert.Equal(HALF_HOUR, next.TimerWebInterval.Interval);
			}
			// A line without "=" is taken whole as the time.
			WriteSettings(Saved(DateTime.Now));
			using (FormMain next = Launch()) {
				Assert.Equal(HALF_HOUR, next.TimerWebInterval.Interval);
			}
			// A time saved under one regional format is read back under another.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			try {
				// The German format orders and separates dates unlike the US one, so this passes
				// only if the saved time survives the change of culture.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				File.Delete(SettingsPath);
				Launch().Close();
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				using (FormMain next = Launch()) {
					Assert.Equal(WAIT_BALLOON, next.NotifyIconMain.BalloonTipText);
				}
			} finally {
				// Restores the thread's culture so later tests on this thread see the original.
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		private static FormMain LaunchAndMinimise()
		{
			FormMain form = Launch();
			form.WindowState = FormWindowState.Minimized;
			var clock = Stopwatch.StartNew();
			// Pumps messages until the form hides itself on minimising. It gives up after ten
			// seconds, so a form that never hides fails the asserts instead of hanging.
			while (form.Visible && clock.ElapsedMilliseconds < 10000) {
				Application.DoEvents();
			}
			return form;
		}

		[Fact]
		public void MinimiseHidesWindowAndShowsTrayIcon()
		{
			using (FormMain form = LaunchAndMinimise()) {
				Assert.False(form.Visible);
				Assert.True(form.NotifyIconMain.Visible);
				Assert.Equal("何かあれば、ぼくをダブルクリックしてニャン", form.NotifyIconMain.BalloonTipText);
			}
		}

		[Fact(Skip = "Mono raises Resize while a minimised form is shown again, so the form hides itself before it is set to Normal; Windows does not.")]
		public void DoubleClickOnTrayIconRestoresWindow()
		{
			using (FormMain form = LaunchAndMinimise()) {
				Raise(form.NotifyIconMain, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
				Assert.False(form.NotifyIconMain.Visible);
				Assert.True(form.Visible);
				Assert.Equal(FormWindowState.Normal, form.WindowState);
			}
		}

		[Fact]
		public void AboutMenuShowsProductNameAndVersionUntilOk()
		{
			using (FormMain form = Launch()) {
				AboutBox about = MyProject.Forms.AboutBox;
				string shown = null;
				// Mono raises Shown only on the first showing, so the dialog is opened once here.
				about.Shown += (sender, e) => {
					shown = about.LabelProductName.Text + " " + about.LabelVersion.Text;
					about.OKButton.PerformClick();
				};
				form.AboutAToolStripMenuItem.PerformClick();
				Assert.Equal("Mike for NoraGateway Users Version 1.02.03", shown);
				Assert.False(about.Visible);
				// MyProject.Forms builds a new AboutBox only once the old one is disposed, so the
				// same instance means closing did not dispose it.
				Assert.Same(about, MyProject.Forms.AboutBox);
			}
		}
	}
}
