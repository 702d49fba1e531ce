/*
 * A window that shows a repeater list page in an embedded browser, reloads it on a timer, and
 * hides to a tray icon when minimized. On load it reads the last reload time from a settings file
 * beside the executable. If that time is under 0.3 hours old it skips the immediate load and arms
 * a 30-minute timer; otherwise it navigates at once with a 60-minute timer. Each tick reloads the
 * page, records the time and raises a 30-minute interval to 60. On closing, the recorded time is
 * written back so the next launch can compare against it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Mike_for_NoraGateway.My;

namespace Mike_for_NoraGateway
{
	[DesignerGenerated()]
	public class FormMain : Form
	{
		private System.ComponentModel.IContainer components;

		private const string RPT_LIST_URL = "http://repeaterlist.example/html/mrpt.php/";
		private const string NORA_DOWNLOADPAGE_URL = "https://gatewaydownload.example/index.php/10-noragateway/9-noragateway";
		private const string XRF_LIST_URL = "https://www.google.com/search?&q=xrf+reflectorlist";
		/// <summary>
		/// The leading backslash is needed because the name is appended directly to
		/// Application.StartupPath.
		/// </summary>
		private const string StrSaveMainOptionsPath = "\\mike_settings.ini";
		/// <summary>
		/// Option numbers start at 1, and arrays are sized OPTIONS_MAX + 1, so index 0 is never
		/// used.
		/// </summary>
		private const int OPTIONS_MAX = 1;
		private const int OPTION_PREV_RELOAD = 1;
		/// <summary>
		/// The last reload or launch time as an invariant-culture string. It is read at load,
		/// overwritten at load and on every tick, and saved on close.
		/// </summary>
		private string StrOptionPrevReload;

		//Form は、Dispose をオーバーライドしてコンポーネント一覧をクリーンアップします。

		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}


        public FormMain()
        {
            Resize += FormMain_Resize;
            FormClosing += FormMain_FormClosing;
            Load += FormMain_Load;

            //この呼び出しは、Windows フォーム デザイナで必要です。
            InitializeComponent();
        }

		// メモ : 以下のプロシージャは、Windows フォーム デザイナで必要です。
		// Windows フォーム デザイナを使用して変更できます。  
		// コード エディタでは変更しないでください。
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.TimerWebInterval = new System.Windows.Forms.Timer(this.components);
			this.ButtonDownloadPage = new System.Windows.Forms.Button();
			this.ButtonXrfList = new System.Windows.Forms.Button();
			this.WebBrowserRptr = new System.Windows.Forms.WebBrowser();
			this.NotifyIconMain = new System.Windows.Forms.NotifyIcon(this.components);
			this.MenuStrip1 = new System.Windows.Forms.MenuStrip();
			this.AboutAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuStrip1.SuspendLayout();
			this.SuspendLayout();
			//
			//ButtonDownloadPage
			//
			this.ButtonDownloadPage.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ButtonDownloadPage.Location = new Point(561, 65);
			this.ButtonDownloadPage.Name = "ButtonDownloadPage";
			this.ButtonDownloadPage.Size = new Size(135, 51);
			this.ButtonDownloadPage.TabIndex = 2;
			this.ButtonDownloadPage.Text = "Download Page";
			this.ButtonDownloadPage.UseVisualStyleBackColor = true;
			//
			//ButtonXrfList
			//
			this.ButtonXrfList.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ButtonXrfList.Location = new Point(561, 151);
			this.ButtonXrfList.Name = "ButtonXrfList";
			this.ButtonXrfList.Size = new Size(135, 52);
			this.ButtonXrfList.TabIndex = 3;
			this.ButtonXrfList.Text = "XRF Directory";
			this.ButtonXrfList.UseVisualStyleBackColor = true;
			//
			//WebBrowserRptr
			//
			this.WebBrowserRptr.Location = new Point(12, 27);
			this.WebBrowserRptr.MinimumSize = new Size(20, 20);
			this.WebBrowserRptr.Name = "WebBrowserRptr";
			this.WebBrowserRptr.Size = new Size(535, 466);
			this.WebBrowserRptr.TabIndex = 1;
			//
			//NotifyIconMain
			//
			this.NotifyIconMain.Icon = (Icon)resources.GetObject("NotifyIconMain.Icon");
			this.NotifyIconMain.Text = "Mike for NoraGateway Users";
			//
			//MenuStrip1
			//
			this.MenuStrip1.Items.AddRange(new ToolStripItem[] { this.AboutAToolStripMenuItem });
			this.MenuStrip1.Location = new Point(0, 0);
			this.MenuStrip1.Name = "MenuStrip1";
			this.MenuStrip1.Size = new Size(708, 24);
			this.MenuStrip1.TabIndex = 4;
			this.MenuStrip1.Text = "MenuStrip1";
			//
			//AboutAToolStripMenuItem
			//
			this.AboutAToolStripMenuItem.Name = "AboutAToolStripMenuItem";
			this.AboutAToolStripMenuItem.Size = new Size(115, 20);
			this.AboutAToolStripMenuItem.Text = "このソフトについて(&A)";
			//
			//FormMain
			//
			this.AutoScaleDimensions = new SizeF(6, 12);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new Size(708, 490);
			this.Controls.Add(this.WebBrowserRptr);
			this.Controls.Add(this.ButtonXrfList);
			this.Controls.Add(this.ButtonDownloadPage);
			this.Controls.Add(this.MenuStrip1);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.MainMenuStrip = this.MenuStrip1;
			this.Name = "FormMain";
			this.Text = "Mike(三毛) for NoraGateway Users";
			this.MenuStrip1.ResumeLayout(false);
			this.MenuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		/// <summary>
		/// Each control setter removes the handler from the old instance before attaching it to the
		/// new one, so swapping a control never leaves a handler on two instances or attached
		/// twice.
		/// </summary>
		internal virtual Timer TimerWebInterval {
			get { return _TimerWebInterval; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler ev = TimerWebInterval_Tick;
				if (_TimerWebInterval != null) {
					_TimerWebInterval.Tick -= ev;
				}
				_TimerWebInterval = value;
				if (_TimerWebInterval != null) {
					_TimerWebInterval.Tick += ev;
				}
			}
		}
		private Timer _TimerWebInterval;
		internal virtual Button ButtonDownloadPage {
			get { return _ButtonDownloadPage; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler ev = ButtonDownloadPage_Click;
				if (_ButtonDownloadPage != null) {
					_ButtonDownloadPage.Click -= ev;
				}
				_ButtonDownloadPage = value;
				if (_ButtonDownloadPage != null) {
					_ButtonDownloadPage.Click += ev;
				}
			}
		}
		private Button _ButtonDownloadPage;
		internal virtual Button ButtonXrfList {
			get { return _ButtonXrfList; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler ev = ButtonXrfList_Click;
				if (_ButtonXrfList != null) {
					_ButtonXrfList.Click -= ev;
				}
				_ButtonXrfList = value;
				if (_ButtonXrfList != null) {
					_ButtonXrfList.Click += ev;
				}
			}
		}
		private Button _ButtonXrfList;
		internal virtual WebBrowser WebBrowserRptr {
			get { return _WebBrowserRptr; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_WebBrowserRptr = value;
			}
		}
		private WebBrowser _WebBrowserRptr;
		internal virtual NotifyIcon NotifyIconMain {
			get { return _NotifyIconMain; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				MouseEventHandler ev = NotifyIconMain_MouseDoubleClick;
				if (_NotifyIconMain != null) {
					_NotifyIconMain.MouseDoubleClick -= ev;
				}
				_NotifyIconMain = value;
				if (_NotifyIconMain != null) {
					_NotifyIconMain.MouseDoubleClick += ev;
				}
			}
		}
		private NotifyIcon _NotifyIconMain;
		internal virtual MenuStrip MenuStrip1 {
			get { return _MenuStrip1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_MenuStrip1 = value;
			}
		}
		private MenuStrip _MenuStrip1;
		internal virtual ToolStripMenuItem AboutAToolStripMenuItem {
			get { return _AboutAToolStripMenuItem; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler ev = AboutAToolStripMenuItem_Click;
				if (_AboutAToolStripMenuItem != null) {
					_AboutAToolStripMenuItem.Click -= ev;
				}
				_AboutAToolStripMenuItem = value;
				if (_AboutAToolStripMenuItem != null) {
					_AboutAToolStripMenuItem.Click += ev;
				}
			}
		}
		private ToolStripMenuItem _AboutAToolStripMenuItem;
		/// <summary>
		/// A line's position gives its option number, so the first line is option 1. Only the text
		/// after the first '=' is kept as the value.
		/// </summary>
		public void PlLoadOptions()
		{
			int optionIndex = 0;
			int separatorPos = 0;
			string[] lines = null;
			string[] values = new string[OPTIONS_MAX + 1];
			optionIndex = OPTION_PREV_RELOAD;
			try {
				lines = System.IO.File.ReadAllLines(Application.StartupPath + StrSaveMainOptionsPath);
			} catch (System.IO.FileNotFoundException) {
				// A missing file is created empty, and StrOptionPrevReload stays null, which the
				// load handler treats as no previous launch.
				My.MyProject.Computer.FileSystem.WriteAllText(Application.StartupPath + StrSaveMainOptionsPath, "", false);
				return;
			}
			//設定ファイル読み込み
			foreach (string line in lines) {
				values[optionIndex] = line;
				// For "LASTRELOAD=x", InStr returns 11 and Mid from 12 yields "x". With no '=',
				// InStr returns 0 and Mid from 1 keeps the whole line.
				separatorPos = Strings.InStr(values[optionIndex], "=", CompareMethod.Binary);
				values[optionIndex] = Strings.Mid(values[optionIndex], separatorPos + 1);
				switch (optionIndex) {
					case OPTION_PREV_RELOAD:
						StrOptionPrevReload = values[optionIndex];
						break;
					default:
						break;
				}
				optionIndex = optionIndex + 1;
				// Reading stops once OPTIONS_MAX lines are consumed; any later lines are ignored.
				if (optionIndex >= OPTIONS_MAX + 1)
					break;
			}
		}
		/// <summary>
		/// The file is deleted and then each option line is appended; without the delete, lines
		/// would pile up across saves. A failed delete is only reported, and writing still goes
		/// ahead.
		/// </summary>
		public void PlSaveOptions()
		{
			string[] lines = new string[OPTIONS_MAX + 1];
			int optionIndex = 0;
			try {
				My.MyProject.Computer.FileSystem.DeleteFile(System.Windows.Forms.Application.StartupPath + StrSaveMainOptionsPath);
			} catch (Exception ex) {
				Interaction.MsgBox(ex.Message);
			}
			optionIndex = OPTION_PREV_RELOAD;
			do {
				switch (optionIndex) {
					case OPTION_PREV_RELOAD:
						lines[optionIndex] = "LASTRELOAD" + "=" + StrOptionPrevReload;
						break;
					default:
						break;
				}
				try {
					// The write uses append mode, so lines come out in option order, 1 through
					// OPTIONS_MAX.
					My.MyProject.Computer.FileSystem.WriteAllText(System.Windows.Forms.Application.StartupPath + StrSaveMainOptionsPath, lines[optionIndex] + "\r\n", true);
				} catch (Exception ex) {
					Interaction.MsgBox(ex.Message);
				}
				optionIndex = optionIndex + 1;
			} while (optionIndex <= OPTIONS_MAX);
		}
		#region フォームイベント
		private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Saving here persists the time last set by load or tick.
			PlSaveOptions();
		}
		private void FormMain_Load(object sender, EventArgs e)
		{
			DateTime l_PrevReload;
			this.PlLoadOptions();
			//前回起動してからの時間を調査
			// A value that is not a time in the saved format is taken as no previous launch.
			if (string.IsNullOrEmpty(StrOptionPrevReload) || !DateTime.TryParse(StrOptionPrevReload, CultureInfo.InvariantCulture, DateTimeStyles.None, out l_PrevReload)) {
				WebBrowserRptr.Navigate(RPT_LIST_URL);
				TimerWebInterval.Interval = 60 * 60 * 1000;
			} else {
				// The time is written and read in the invariant culture, so it round-trips
				// whatever the regional format.
				double l_DiffHours = (DateTime.Now - l_PrevReload).TotalHours;
				// 0.3 hours is 18 minutes. For example, a launch 10 minutes after the last one
				// gives about 0.167 and takes the deferred branch. A saved time in the future
				// gives a negative difference and also lands there.
				if (l_DiffHours > 0.3) {
					//長時間ほったらかしにされてたので,リロードするニャン
					WebBrowserRptr.Navigate(RPT_LIST_URL);
					TimerWebInterval.Interval = 60 * 60 * 1000;
				} else if (l_DiffHours < 0.3) {
					//待ってくれと言っとるニャン.リロードせずに30分後にタイマーをセットするニャン.
					//リロードしない旨顧客にお伝えするニャン
					NotifyIconMain.BalloonTipText = "前回の起動から時間が経過してないニャン.レピーターリストは時間がたってからリロードするニャン.";
					NotifyIconMain.Visible = true;
					NotifyIconMain.ShowBalloonTip(1000);
					// The deferred first reload comes 30 minutes later; the tick then raises the
					// interval to 60.
					TimerWebInterval.Interval = 30 * 60 * 1000;
				}
			}
			// The timer is enabled only after its interval has been chosen.
			TimerWebInterval.Enabled = true;
            // This launch's time is stored even when the reload was skipped, so the next launch
            // measures from here.
            StrOptionPrevReload = DateTime.Now.ToString(CultureInfo.InvariantCulture);
		}
		private void TimerWebInterval_Tick(object sender, EventArgs e)
		{
			//タイマーイベントを認識すると呼び出されます
			if (WebBrowserRptr.Url != null && WebBrowserRptr.Url.AbsoluteUri == RPT_LIST_URL) {
				WebBrowserRptr.Refresh();
			} else {
				WebBrowserRptr.Navigate(RPT_LIST_URL);
			}
			//リロードする旨顧客にお伝えするニャン
			//v1.02.03変更点
			NotifyIconMain.BalloonTipText = "1時間経過したニャン.レピーターリストをリロードしたニャン.";
			NotifyIconMain.Visible = true;
			NotifyIconMain.ShowBalloonTip(1000);
			//v1.02.03no.15
			//長時間ほったらかしにされて、おまけにコンピュータに何らかの手違いがあって性能が低下し
			//30分間隔と思われていたのが実際は1時間間隔となっていた時
			//ユーザーの為に時間差を30分→1時間にリセット
            StrOptionPrevReload = DateTime.Now.ToString(CultureInfo.InvariantCulture);
			// This restores the normal hourly interval after the one shortened wait at start-up.
			if (TimerWebInterval.Interval == 30 * 60 * 1000) {
				TimerWebInterval.Interval = 60 * 60 * 1000;
			}
		}
		#endregion

		#region ボタンイベント
		private void ButtonDownloadPage_Click(object sender, EventArgs e)
		{
			// Passing a URL to Process.Start opens it with the system's default handler, not in
			// the embedded browser.
			Process.Start(NORA_DOWNLOADPAGE_URL);
		}
		private void ButtonXrfList_Click(object sender, EventArgs e)
		{
			Process.Start(XRF_LIST_URL);
		}
		private void FormMain_Resize(object sender, EventArgs e)
		{
			// Minimizing hides the window and shows the tray icon; double-clicking that icon
			// restores the window.
			switch (WindowState) {
				case FormWindowState.Minimized:
					//v1.02.00no6
					//はじめはApplication.RunからFormを実行しているので,Form.Hide()を使うと
					//インターバルタイマーが動作している限り,アプリケーションが終了しない
					//(なぜならFormが非表示になっているのは,実は表示状態のままスレッドが最小化された状態だから.
					//そういうわけで,Form.Hide()では表示状態が破棄されないと見なされる.)
					//ここでは,最小化時に
					//フォームの表示状態を破棄する。
					this.Visible = false;
					NotifyIconMain.Visible = true;
					NotifyIconMain.BalloonTipText = "何かあれば、ぼくをダブルクリックしてニャン";
					NotifyIconMain.ShowBalloonTip(1000);
					break;
				case FormWindowState.Normal:
					break;
				case FormWindowState.Maximized:
					break;
			}
		}
		private void NotifyIconMain_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// The window is made visible before WindowState is set back to Normal, so it does not
			// reappear still minimized.
			NotifyIconMain.Visible = false;
			this.Visible = true;
			WindowState = FormWindowState.Normal;
		}
		#endregion

		#region メニューのイベント
		private void AboutAToolStripMenuItem_Click(object sender, EventArgs e)
		{
			//v1.02.01
			Mike_for_NoraGateway.My.MyProject.Forms.AboutBox.ShowDialog();
		}
		#endregion

	}
}
