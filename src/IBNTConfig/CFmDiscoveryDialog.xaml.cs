/*
 * Dialog that scans for devices on a separate thread and lets the user pick one to fill in the
 * Ethernet connection fields of StartWnd. Loading the window or pressing Refresh calls Discovery,
 * which locks the dialog and shows the waiting message. The thread runs the scan, then queues
 * OnDiscoComplete on the UI dispatcher, which lists every device found and unlocks the dialog.
 * StartWnd must be set before the user confirms a device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using FenteVo.IBNTConfig.Communication.Discovery;

namespace FenteVo.IBNTConfig
{
	/// <summary>
	/// Interaction logic for CFmDiscoveryDialog.xaml
	/// </summary>
	public partial class DiscoveryDialog : Window
	{
		readonly private TDiscovery _discoveryObject;

		 public TIBNTStartWindow StartWnd { get; set; }

		/// <summary>
		/// The getter reads the Cancel button's enabled state as the lock flag. The setter enables
		/// or disables both buttons, and Window_Closing uses the flag to block closing while a scan
		/// runs.
		/// </summary>
		private bool CanCloseDlg {
			get
			{
				return btnCancel.IsEnabled;
			}
			set
			{
				btnOk.IsEnabled = value;
				btnCancel.IsEnabled = value;
			}
		}

		public DiscoveryDialog()
		{
			InitializeComponent();

			_discoveryObject = new TDiscovery();
		}

		delegate void DiscoDelegate();

		private void DiscoveryProcedure()
		{
			_discoveryObject.Discovery(3000);

			// This method runs on the scan thread, so the list and buttons are touched only by
			// queuing OnDiscoComplete onto the window's dispatcher.
			Dispatcher.BeginInvoke(new DiscoDelegate(OnDiscoComplete), null);
		}

		private void lbDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var deviceInfo = (TExploredDevice)lbDeviceList.SelectedItem;

			// OK stays enabled when nothing is selected and is disabled only for an unsupported
			// device.
			btnOk.IsEnabled = (deviceInfo == null) || deviceInfo.IsSupported;
		}

		private void DlgExploring(bool aExploring)
		{
			if (aExploring)
			{
				gridMsg.Visibility = Visibility.Visible;
				gridList.Visibility = Visibility.Hidden;
				btnRefresh.Visibility = Visibility.Hidden;
				Cursor = Cursors.Wait;
			}
			else
			{
				gridMsg.Visibility = Visibility.Hidden;
				gridList.Visibility = Visibility.Visible;
				btnRefresh.Visibility = Visibility.Visible;
				Cursor = Cursors.Arrow;
			}
		}

		

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Discovery();
		}

		private void Discovery()
		{
			CanCloseDlg = false;
			DlgExploring(true);

			// A new Thread is a foreground thread by default, so an unfinished scan keeps the
			// process alive even after the window closes.
			Thread discoveryThread = new Thread(DiscoveryProcedure);
			discoveryThread.Start();
		}

		private void OnDiscoComplete()
		{
			UpdateListBox(false);
			DlgExploring(false);

			CanCloseDlg = true;

			// The handler ignores its arguments. Calling it with nulls recomputes OK for the
			// selection, which is empty after the list was cleared and refilled.
			lbDeviceList_SelectionChanged(null, null);
		}

		private void UpdateListBox(bool aOnlySupported)
		{
			lbDeviceList.Items.Clear();
			foreach (TExploredDevice item in _discoveryObject)
			{
				if (aOnlySupported)
				{
					if (item.IsSupported)
						lbDeviceList.Items.Add(item);
				}
				else
					lbDeviceList.Items.Add(item);
			}
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// The result is not checked, so OK closes with true even when no supported device is
			// selected. A double-click closes only when the update succeeds.
			UpdateStartWindow();
			DialogResult = true;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = !CanCloseDlg;
		}

		private void lbDeviceList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (UpdateStartWindow())
				DialogResult = true;
		}

		private bool UpdateStartWindow()
		{
			var deviceInfo = (TExploredDevice)lbDeviceList.SelectedItem;

			if ((deviceInfo != null) && deviceInfo.IsSupported)
			{
				StartWnd.cbIPAddress.Text = deviceInfo.GetConnectionAddr();
				StartWnd.tcSelectConnectionItems.SelectedItem = StartWnd.tiEthernet;
				// Focus is queued on the start window's dispatcher, so it runs only after this
				// handler has returned.
				StartWnd.Dispatcher.BeginInvoke(new Action(() => StartWnd.pbEthernetPassword.Focus()));
				StartWnd.InitPasswords();
				return true;
			}

			return false;
		}

		private void btnRefresh_Click(object sender, RoutedEventArgs e)
		{
			Discovery();
		}

		private void lbDeviceList_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl must be the only modifier, so Ctrl+Shift+C copies nothing.
			if((e.Key == Key.C) && (Keyboard.Modifiers == ModifierKeys.Control) && (lbDeviceList.SelectedItem != null))
				Clipboard.SetText(((TExploredDevice)lbDeviceList.SelectedItem).GetConnectionAddr());
		}
	}
}
