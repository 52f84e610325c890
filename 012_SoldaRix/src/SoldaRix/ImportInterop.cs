using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intuit.Dalvevik.Wte.Service.Import;
using TaxEngine;

namespace SoldaRix
{
	/// <summary>
	/// The import service over the engine: what the interview's import steps brought into the open
	/// return (the engine records each source as the return's property "Import.source", listing the
	/// fields written as form.field) is listed as source accounts with their fields; removing an
	/// account or a field clears those values in the return. The engine offers no financial
	/// institutions to import from, so the importable list is empty.
	/// </summary>
	public class ImportInterop : IImportService
	{
		private const string Prefix = "Import.";
		private static ImportInterop myInstance = null;
		private readonly ImportDetail myDetail = new ImportDetail();
		private int mySelectedFi = -1;

		public static ImportInterop Instance()
		{
			if (null == myInstance)
			{
				myInstance = new ImportInterop();
			}
			return myInstance;
		}

		private ImportInterop()
		{
		}

		public ICollection<ImportSourceAccounts> ImportSourceAccountList
		{
			get
			{
				List<ImportSourceAccounts> accounts = new List<ImportSourceAccounts>();
				TaxReturn r = EngineApp.Current.ActiveReturn;
				foreach (KeyValuePair<string, string> source in r == null ? new KeyValuePair<string, string>[0] : r.Properties.Where(p => p.Key.StartsWith(Prefix)).ToArray())
				{
					ImportSourceAccounts account = new ImportSourceAccounts();
					account.Description = account.FileName = source.Key.Substring(Prefix.Length);
					account.Index = accounts.Count;
					account.ImportableFiSourceList = new List<ImportableFiSource>();
					account.ImportableInstanceRefList = source.Value.Split(';').Select(name => new ImportableInstanceRefs
					{
						Category = name.Substring(0, name.IndexOf('.')),
						Description = name,
						Value = r.GetValue(name.Substring(0, name.IndexOf('.')), Index(r, name), 0),
						ParentSourceAccount = account
					}).ToList();
					accounts.Add(account);
				}
				return accounts;
			}
		}

		public ObservableCollection<ImportData> ImportDetailsList
		{
			get { return myDetail.ImportDetailsList; }
		}

		public ImportDetail ImportDetailData
		{
			get { return myDetail; }
		}

		public ICollection<ImportableFiSource> GetImportableFiSourceList(ImportSourceType sourceType)
		{
			return new List<ImportableFiSource>();
		}

		public void RemoveSourceAccount(ImportSourceAccounts srcAccount)
		{
			foreach (ImportableInstanceRefs field in srcAccount.ImportableInstanceRefList.ToList())
			{
				RemoveInstanceRef(field);
			}
		}

		/// <summary>The status the import screens report, kept with the return.</summary>
		public void SetImportStatus(string importStatus)
		{
			TaxReturn r = EngineApp.Current.ActiveReturn;
			if (r != null)
			{
				r.Properties["ImportStatus"] = importStatus;
			}
		}

		/// <summary>Clears the imported field in the return and drops it from its source (the source goes with its last field).</summary>
		public void RemoveInstanceRef(ImportableInstanceRefs refInstance)
		{
			TaxReturn r = EngineApp.Current.ActiveReturn;
			string key = Prefix + refInstance.ParentSourceAccount.Description, fields;
			if (r == null || !r.Properties.TryGetValue(key, out fields))
			{
				return;
			}
			string[] left = fields.Split(';').Where(f => f != refInstance.Description).ToArray();
			if (left.Length == 0)
			{
				r.Properties.Remove(key);
			}
			else
			{
				r.Properties[key] = string.Join(";", left);
			}
			r.SetValue(refInstance.Category, Index(r, refInstance.Description), 0, string.Empty);
			refInstance.ParentSourceAccount.ImportableInstanceRefList.Remove(refInstance);
			if (EngineApp.Current.Interview.Host != null)
			{
				EngineApp.Current.Interview.Host.UpdateValues(refInstance.Category);
			}
		}

		/// <summary>The selection among the importable sources; clearing it empties the details.</summary>
		public void SetSelectedFiIndex(int selectedFiIndex)
		{
			mySelectedFi = selectedFiIndex;
		}

		public void SelectPreviousImportable()
		{
			mySelectedFi--;
		}

		public void SelectNextImportable()
		{
			mySelectedFi++;
		}

		public void ClearContext()
		{
			mySelectedFi = -1;
			myDetail.ImportDetailsList.Clear();
		}

		private static int Index(TaxReturn r, string field)
		{
			int dot = field.IndexOf('.');
			return r.FindForm(field.Substring(0, dot)).FieldIndex(field.Substring(dot + 1));
		}
	}
}
