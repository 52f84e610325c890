using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Intuit.Dalvevik.Wte.UseCase.TaxReturn.ViewModel;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Wte.UseCase.TaxReturn.WPF
{
	/// <summary>
	/// Interaction logic for WpfTransferReportDataUserControl.xaml
	/// </summary>
	public partial class WpfTransferReportDataUserControl : System.Windows.Controls.UserControl
	{
		private ObservableCollection<TransferReportDataInfo> myReportDataCollection;
		/// <summary>
		/// {0} takes the possessive from SetBodyText: "Pat and Sam's", "Pat's" or "your".
		/// </summary>
		private string myBodyTextUnformatted = "Here's a look at what we've already entered into {0} 2009 return:";

		/// <summary>
		/// Constructor
		/// </summary>
		public WpfTransferReportDataUserControl()
		{
			InitializeComponent();
			Loaded += new RoutedEventHandler( WpfTransferReportDataUserControl_Loaded );
		}

		/// <summary>
		/// Loaded can fire again when the control is re-added to the tree. A new collection is made
		/// each time, so rows are rebuilt rather than added twice.
		/// </summary>
		private void WpfTransferReportDataUserControl_Loaded( object sender , RoutedEventArgs e )
		{
			ReportDataCollection = new ObservableCollection<TransferReportDataInfo>();
			TransferReportDataListView.ItemsSource = ReportDataCollection;
			SetTransferData();
		}

		/// <summary>
		/// Needs the collection made in the Loaded handler. Calling it again on the same collection
		/// appends a second copy of every row. It adds nothing when DataContext is not a
		/// TransferFilesViewModel or ReportData is null. Rows appear in the order of the calls
		/// below.
		/// </summary>
		internal void SetTransferData()
		{
			TransferFilesViewModel viewModel = DataContext as TransferFilesViewModel;
			if ( viewModel == null || viewModel.ReportData == null )
				return;

			SetBodyText( viewModel.ReportData.TaxPayerFirstName , viewModel.ReportData.SpouseFirstName );

			SetStringValue( "Name:" , viewModel.ReportData.TaxPayerFullName() );

			if ( viewModel.ReportData.HasSpouseName() )
			{
				SetStringValue( "Spouse's name:" , viewModel.ReportData.SpouseFullName() );
			}

			StringBuilder address = new StringBuilder();
			address.Append( viewModel.ReportData.Address );
			address.Append( Environment.NewLine );
			address.Append( viewModel.ReportData.CityStateZip );
			SetStringValue(  "Address: " , address.ToString() );

			// This writes the lowercased value back into ReportData, not just into the row.
			if ( viewModel.ReportData.FilingStatus != null )
				viewModel.ReportData.FilingStatus = viewModel.ReportData.FilingStatus.ToLower();
			SetStringValue( "Filing status:" , viewModel.ReportData.FilingStatus );

			SetValueList( "Dependents:" , viewModel.ReportData.Dependents , false , ';' );
			SetValueList( "Forms from last year:" , viewModel.ReportData.FormsEnteredOrImported , false , ',' );
			SetValueList( "Deductions:" , viewModel.ReportData.DeductionsTaken , true , ',' );
			SetValueList( "Credits:" , viewModel.ReportData.Credits , true , ',' );

			SetFederalRefundOrBalanceDue( viewModel.ReportData.FederalRefund , viewModel.ReportData.FederalBalanceDue );
		}

		/// <summary>
		/// Generate text that will be displayed in the note section of the Transfer Report Screen.
		/// </summary>
		private void SetBodyText( string taxpayer , string spouse )
		{
			string name = "";
			// A spouse name without a taxpayer name falls through to "your".
			if ( taxpayer != null && spouse != null )
				name = taxpayer + " and " + spouse + "'s";
			else if ( taxpayer != null )
				name = taxpayer + "'s";
			else
				name = "your";

			string text = myBodyTextUnformatted;
			TransferFilesViewModel viewModel = DataContext as TransferFilesViewModel;
			if ( viewModel != null )
				viewModel.TransferReportDataBodyText = string.Format( text , name );
		}

		/// <summary>
		/// Let the UI know that we have a value to display.
		/// </summary>
		private void SetStringValue( string reportItem , string value )
		{
			string temp;
			if ( value != null )
				temp = value;
			else
				temp = "none";

			AddDataToCollection( reportItem , temp );
		}

		/// <summary>
		/// Store the data that needs to be passed to the UI.
		/// </summary>
		private void AddDataToCollection( string reportItem , string displayValue )
		{
			TransferReportDataInfo reportDataInfo = new TransferReportDataInfo( reportItem , displayValue );
			ReportDataCollection.Add( reportDataInfo );
		}

		/// <summary>
		/// Populate the ReportDataCollection with given values. 
		/// 
		/// A value of null will add "none".
		/// 
		/// If there are multiple separator characters, they will be 
		/// removed.  The string will then be tokenized and the tokens
		/// will be joined with commas.
		/// </summary>
		/// <param name="item">key name</param>
		/// <param name="value">value of accompanying item</param>
		/// <param name="toLower">if true, convert the value to lower case.</param>
		/// <param name="separator">list token separator</param>
		private void SetValueList( string item , string value , bool toLower , char separator )
		{
			if ( value != null )
			{
				// Trimming separators first keeps the split from yielding empty end tokens. For
				// example, "A;;B;" becomes "A;;B", then ["A","","B"], then "A, B".
				string temp = value.Trim( separator );
				if ( Logger.Instance().IsDebugEnabled() )
					Logger.Instance().Debug( string.Format( "Setting value: {0} '{1}'" , item , temp ) );
				string[] list = temp.Split( separator );
				StringBuilder field = new StringBuilder();

				int nextTokenIndex = 1;
				foreach ( string token in list )
				{
					string nextToken = token.Trim().Trim( separator );
					if ( nextToken.Length > 0 )
					{
						field.Append( toLower ? nextToken.ToLower() : nextToken );
						// The check is against the token's position in the split array, not the
						// count of non-empty tokens.
						if ( nextTokenIndex < list.Count() )
							field.Append( ", " );
					}
					nextTokenIndex++;
				}


				// A value with no tokens gives an empty row value, not "none".
				AddDataToCollection( item , field.ToString() );
			}
			else
				AddDataToCollection( item , "none" );
		}


		/// <summary>
		/// Adds no row at all when federalRefund is null. An unparseable, zero or negative refund
		/// shows the balance due instead. double.Parse follows the current culture.
		/// </summary>
		private void SetFederalRefundOrBalanceDue( string federalRefund , string federalBalanceDue )
		{
			if ( federalRefund != null )
			{
				double refund = 0;
				try
				{
					refund = double.Parse( federalRefund );
				}
				catch ( FormatException ) { }
				catch ( OverflowException ) { }

				if ( refund > 0 )
				{
					SetValue( "Federal refund:" , federalRefund );
				}
				else
				{
					SetValue( "Federal balance due:" , federalBalanceDue );
				}
			}
		}

		private void SetValue( string item , string value )
		{
			string temp;
			if ( value != null )
			{
				char[] commaSeparator = new char[] { ',' };
				// Spaces and outer commas are removed. A parsed number is shown as currency, e.g.
				// "1234.5" becomes "$1,234.50". Unparseable text is shown as trimmed.
				temp = value.Trim().Trim( commaSeparator );
				try
				{
					double field = double.Parse( temp );
					temp = String.Format( "{0,0:$#,##0.00}" , field );
				}
				catch ( FormatException ) { }
				catch ( OverflowException ) { }
			}
			else
				temp = "none";

			AddDataToCollection( item , temp );
		}

		/// <summary>
		/// Collection of report data that will be displayed on the UI.
		/// </summary>
		public ObservableCollection<TransferReportDataInfo> ReportDataCollection
		{
			get { return myReportDataCollection; }
			set { myReportDataCollection = value; }
		}

	}

	/// <summary>
	/// Information needed by the UI to display TransferReport Screen
	/// </summary>
	public class TransferReportDataInfo
	{
		private string myReportDataItem;
		private string myReportDataValue;
		/// <summary>
		/// Tax return data item, representing a form or TXF item
		/// </summary>
		public string ReportDataItem
		{
			get { return myReportDataItem; }
			set { myReportDataItem = value; }
		}

		/// <summary>
		/// The value of the tax return data item.
		/// </summary>
		public string ReportDataValue
		{
			get { return myReportDataValue; }
			set { myReportDataValue = value; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public TransferReportDataInfo( string dataItem , string dataValue )
		{
			myReportDataItem = dataItem;
			myReportDataValue = dataValue;
		}
	}
}
