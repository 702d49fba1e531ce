using Microsoft.VisualBasic.Devices;

namespace Mike_for_NoraGateway.My
{
	/// <summary>
	/// The My namespace of a Visual Basic program: the computer's file system, and the
	/// program's forms by name.
	/// </summary>
	internal static class MyProject
	{
		private static readonly Computer _Computer = new Computer();
		private static readonly MyForms _Forms = new MyForms();

		internal static Computer Computer {
			get { return _Computer; }
		}

		internal static MyForms Forms {
			get { return _Forms; }
		}

		internal sealed class MyForms
		{
			private AboutBox _AboutBox;

			/// <summary>
			/// One instance, made anew once the last one is disposed.
			/// </summary>
			internal AboutBox AboutBox {
				get {
					if (_AboutBox == null || _AboutBox.IsDisposed) {
						_AboutBox = new AboutBox();
					}
					return _AboutBox;
				}
			}
		}
	}
}
