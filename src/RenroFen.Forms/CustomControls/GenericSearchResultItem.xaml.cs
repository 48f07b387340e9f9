/*
 * Displays a search result string with the ranges reported by the search service set in bold.
 * Changing either SearchResult or SearchText rebuilds the label's formatted text. The service is
 * resolved from the MvvmCross container in the constructor. The target label is taken from the
 * control template in OnApplyTemplate, so that lookup has to run before a rebuild reaches the
 * final assignment.
 */
using DataLayer.Valvovan.Repository;
using DataLayer.Valvovan.Repository.Implementation;
using MvvmCross;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GenericSearchResultItem : ContentView
	{
		public static readonly BindableProperty SearchResultProperty = BindableProperty.Create(
			propertyName: "SearchResult",
			returnType: typeof(string),
			declaringType: typeof(GenericSearchResultItem),
			defaultValue: default(string),
			propertyChanged: OnSearchResultPropertyChanged);

		public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(
			propertyName: "SearchText",
			returnType: typeof(string),
			declaringType: typeof(GenericSearchResultItem),
			defaultValue: default(string),
			propertyChanged: OnSearchTextPropertyChanged);

		/// <summary>
		/// Both change callbacks ignore the old and new values and rebuild the text from the
		/// current property values.
		/// </summary>
		private static void OnSearchResultPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is GenericSearchResultItem genericSearchResultItem)
			{
				genericSearchResultItem.SetFormattedText();
			}
		}

		private static void OnSearchTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (bindable is GenericSearchResultItem genericSearchResultItem)
			{
				genericSearchResultItem.SetFormattedText();
			}
		}

		public string SearchResult
		{
			get => (string)GetValue(SearchResultProperty);
			set => SetValue(SearchResultProperty, value);
		}

		public string SearchText
		{
			get => (string)GetValue(SearchTextProperty);
			set => SetValue(SearchTextProperty, value);
		}

		readonly ISearchService _searchService;

		Label _searchResultLabel;

		public GenericSearchResultItem()
		{
			InitializeComponent();

			this._searchService = Mvx.IoCProvider.Resolve<ISearchService>();
		}

		protected override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Caches the template part named "SearchResult", which receives the spans built by
			// SetFormattedText.
			this._searchResultLabel = (Label)GetTemplateChild("SearchResult");
		}

		void SetFormattedText()
		{
			var result = this.SearchResult ?? string.Empty;
			// SearchText only decides whether highlighting runs; the ranges come from the result
			// text alone. If either string is empty, the label keeps its previous text.
			if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(this.SearchText))
			{
				var searchHighlit = this._searchService.FindHighlightInfo(result, HighlightType.Bold);
				// Sorting by start offset lets the loop walk the string left to right, emitting
				// plain text for each gap before a bold range.
				searchHighlit = searchHighlit.OrderBy(info => info.Item1).ToList();

				var formattedText = new FormattedString();
				var lastSpanIndex = 0;

				var length = searchHighlit.Count;
				for (var i = 0; i < length; i++)
				{
					// For example, "hello world" with the range (6,5) gives a plain "hello " span
					// followed by a bold "world" span.
					if (lastSpanIndex < searchHighlit[i].Item1)
					{
						var normalSpan = new Span()
						{
							Text = result.Substring(lastSpanIndex, searchHighlit[i].Item1 - lastSpanIndex),
							FontSize = 16
						};

						formattedText.Spans.Add(normalSpan);
					}

					var boldSpan = new Span()
					{
						Text = result.Substring(searchHighlit[i].Item1, searchHighlit[i].Item2),
						FontAttributes = FontAttributes.Bold,
						FontSize = 16
					};
					formattedText.Spans.Add(boldSpan);

					// Item1 is the start offset and Item2 the length, so the next gap begins right
					// after this range.
					lastSpanIndex = searchHighlit[i].Item1 + searchHighlit[i].Item2;
				}

				// Emits any text after the last range; in the example, 11 equals the length, so no
				// span is added.
				if (lastSpanIndex < result.Length)
				{
					var normalSpan = new Span()
					{
						Text = result.Substring(lastSpanIndex, result.Length - lastSpanIndex),
						FontSize = 16
					};

					formattedText.Spans.Add(normalSpan);
				}

				this._searchResultLabel.FormattedText = formattedText;
			}
		}
	}
}
