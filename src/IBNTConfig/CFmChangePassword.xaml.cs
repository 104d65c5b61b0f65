/*
 * Modal dialog that asks for a new password twice. On OK it stores the password in Password and
 * closes with a true result. Cancel closes with false and leaves Password at its starting empty
 * value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenteVo.IBNTConfig.Properties;

namespace FenteVo.IBNTConfig
{
	/// <summary>
	/// Interaction logic for CFmChangePassword.xaml
	/// </summary>
	public partial class TFmChangePassword : Window
	{
		public String Password = "";

		public TFmChangePassword()
		{
			InitializeComponent();
		}

		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			if (pbNewPassword.Password != pbConfirmPassword.Password)
			{
				System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextPasswordDontMatch, Properties.Resources.rs_dlgTitleChangePass, MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			// This check runs only after the two boxes match, so two empty boxes pass the mismatch
			// test and are rejected here. Either rejection keeps the dialog open and leaves
			// Password unchanged.
			if (pbNewPassword.Password == "")
			{
				System.Windows.MessageBox.Show(Properties.Resources.rs_dlgTextEmptyPassword, Properties.Resources.rs_dlgTitleChangePass, MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			Password = pbNewPassword.Password;
			DialogResult = true;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
