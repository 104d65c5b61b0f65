/*
 * Modal PIN prompt: OK copies the password box into PIN and closes with a true result, while
 * Cancel closes with false and leaves PIN unchanged.
 */
using System;
using System.Windows;

namespace FenteVo.IBNTConfig
{
	/// <summary>
	/// Interaction logic for CFmPinUnlock.xaml
	/// </summary>
	public partial class TFmPinUnlock : Window
	{
		public String PIN = "";

		public TFmPinUnlock()
		{
			InitializeComponent();
		}

		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			PIN = pbPIN.Password;
			DialogResult = true;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
