using System;
using System.Windows;
using System.Windows.Threading;

namespace FenteVo.IBNTConfig
{
	/// <summary>
	/// Interaction logic for CFmWaitingDialog.xaml
	/// </summary>
	public partial class TWaitingDialog : Window
	{
		public TWaitingDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows AText modally and closes itself after AMilliseconds.
		/// </summary>
		public void ShowDialog(int AMilliseconds, string AText)
		{
			lblText.Content = AText;
			DispatcherTimer LTimer = new DispatcherTimer();
			LTimer.Interval = TimeSpan.FromMilliseconds(AMilliseconds);
			LTimer.Tick += (sender, e) => { LTimer.Stop(); Close(); };
			LTimer.Start();
			ShowDialog();
		}
	}
}
