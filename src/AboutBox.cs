/*
 * Shows a fixed-size About dialog whose two labels are filled on Load from the assembly's
 * AssemblyProduct and AssemblyInformationalVersion attributes. The OK button is both AcceptButton
 * and CancelButton, so Enter and Escape press it too, and its Click closes the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace Mike_for_NoraGateway
{
	[DesignerGenerated()]
	public class AboutBox : Form
	{
		public AboutBox()
		{
			Load += AboutBox_Load;

			InitializeComponent();
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.LabelProductName = new System.Windows.Forms.Label();
			this.LabelVersion = new System.Windows.Forms.Label();
			this.OKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			//LabelProductName
			//
			this.LabelProductName.Location = new Point(12, 12);
			this.LabelProductName.Name = "LabelProductName";
			this.LabelProductName.Size = new Size(276, 17);
			this.LabelProductName.TabIndex = 0;
			//
			//LabelVersion
			//
			this.LabelVersion.Location = new Point(12, 39);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new Size(276, 17);
			this.LabelVersion.TabIndex = 1;
			//
			//OKButton
			//
			this.OKButton.Location = new Point(213, 69);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new Size(75, 23);
			this.OKButton.TabIndex = 2;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			//
			//AboutBox
			//
			this.AcceptButton = this.OKButton;
			this.CancelButton = this.OKButton;
			this.AutoScaleDimensions = new SizeF(6, 12);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new Size(300, 104);
			this.Controls.Add(this.LabelProductName);
			this.Controls.Add(this.LabelVersion);
			this.Controls.Add(this.OKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "このソフトについて";
			this.ResumeLayout(false);
		}
		internal virtual Label LabelProductName {
			get { return _LabelProductName; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_LabelProductName = value;
			}
		}
		private Label _LabelProductName;
		internal virtual Label LabelVersion {
			get { return _LabelVersion; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_LabelVersion = value;
			}
		}
		private Label _LabelVersion;
		internal virtual Button OKButton {
			get { return _OKButton; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				// Moving the handler from the old button to the new one keeps one Click
				// subscription per button. This is why the assignment in InitializeComponent alone
				// wires OK to Close.
				EventHandler ev = OKButton_Click;
				if (_OKButton != null) {
					_OKButton.Click -= ev;
				}
				_OKButton = value;
				if (_OKButton != null) {
					_OKButton.Click += ev;
				}
			}
		}
		private Button _OKButton;

		private void AboutBox_Load(object sender, EventArgs e)
		{
			//製品名とバージョンはアセンブリの属性から読むニャン
			Assembly asm = typeof(AboutBox).Assembly;
			LabelProductName.Text = asm.GetCustomAttribute<AssemblyProductAttribute>().Product;
			LabelVersion.Text = "Version " + asm.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
		}
		private void OKButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
