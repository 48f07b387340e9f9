/*
 * Bindable record of one generated report: its file type, document types, validity date, file
 * name, description and content MD5 string. Each setter goes through SetProperty, so bound views
 * are notified only when a value actually changes. DocumentTypes is replaced as a whole list;
 * adding to the existing list raises no notification.
 */
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;

namespace RenroFen.ViewModels.Items
{
	public class ReportGenerationResultItemViewModel : MvxViewModel
	{
		private ReportFileType _reportFileType;
		private List<DocumentType> _documentTypes;
		private DateTime _validUntilDate;
		private string _fileName;
        private string _contentMD5;
		private string _description;

		public ReportFileType ReportFileType
		{
			get { return _reportFileType; }
			set => SetProperty(ref _reportFileType, value);
		}

		public List<DocumentType> DocumentTypes
		{
			get { return _documentTypes; }
			set => SetProperty(ref _documentTypes, value);
		}

		public DateTime ValidUntilDate
		{
			get { return _validUntilDate; }
			set => SetProperty(ref _validUntilDate, value);
		}

		public string FileName
		{
			get { return _fileName; }
			set => SetProperty(ref _fileName, value);
		}

		public string Description
		{
			get { return _description; }
			set => SetProperty(ref _description, value);
		}

        public string ContentMD5
        {
            get { return _contentMD5; }
            set => SetProperty(ref _contentMD5, value);
        }
    }
}
