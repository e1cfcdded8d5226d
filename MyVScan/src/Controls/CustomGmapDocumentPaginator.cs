/*
 * Builds a one-page printable document around a single map image. The constructor stores the
 * image, the header lines, the page size and the margin, and fixes the page count at 1. GetPage
 * then lays out a three-row grid: the header lines on top, the image in the stretching middle row,
 * and a date and page-number footer at the bottom. It measures and arranges that grid inside the
 * margins and wraps it as a DocumentPage.
 */
namespace MyVScan.Controls
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;

	#endregion

	public class CustomGmapDocumentPaginator : DocumentPaginator
	{
		#region Properties

		/// <summary>
		/// Of these styles, only the header and footer text styles are applied when the page is
		/// built.
		/// </summary>
		public Style AlternatingRowBorderStyle { get; set; }
		public Style DocumentHeaderTextStyle { get; set; }
		public Style DocumentFooterTextStyle { get; set; }
		public Style TableCellTextStyle { get; set; }
		public Style TableHeaderTextStyle { get; set; }
		public Style TableHeaderBorderStyle { get; set; }
		public Style GridContainerStyle { get; set; }
		/// <summary>
		/// Each pair becomes one header line, rendered as "Key:  Value" in list order. The list
		/// must be non-null by the time a page is built, because the header loop enumerates it.
		/// </summary>
		public List<KeyValuePair<string,string>> DocumentTitle { get; set; }
		#region Overrides

		public override Size PageSize { get; set; }

		public override bool IsPageCountValid
		{
			// The count is fixed at construction, so it is reported as final straight away.
			get { return true; }
		}

		public override int PageCount
		{
			// Set to 1 in the constructor and never changed, so the footer always reads "Page 1 of
			// 1".
			get { return _pageCount; }
		}

		public override IDocumentPaginatorSource Source
		{
			get { return null; }
		}
		#endregion

		#endregion


		public Thickness PageMargin { get; set; }

		#region Fields
		private System.Windows.Controls.Image _documentSource;
		private int _pageCount;
		#endregion

		public CustomGmapDocumentPaginator(System.Windows.Controls.Image documentSource, List<KeyValuePair<string, string>> documentTitle, Size pageSize, Thickness pageMargin)
		{
			_documentSource = documentSource;
			DocumentTitle = documentTitle;
			PageSize = pageSize;
			PageMargin = pageMargin;
			_pageCount = 1;
		}

		#region Methods

		/// <summary>
		/// pageNumber is not consulted: every call builds the same single page from scratch.
		/// </summary>
		public override DocumentPage GetPage(int pageNumber)
		{
			return ConstructPage();
		}

		private DocumentPage ConstructPage()
		{
			//grid container for the document content
			var gridContainer = new Grid();

			// Rows 0 (header) and 2 (footer) size to their content, and row 1 takes all the
			// remaining height for the image.
			AddGridRow(gridContainer, GridLength.Auto);
			AddGridRow(gridContainer, new GridLength(1, GridUnitType.Star));
			AddGridRow(gridContainer, GridLength.Auto);

			// The header gets no Grid.Row value, so it falls into row 0 by default.
			var header = new ContentControl { Content = CreateDocumentHeader() };
			gridContainer.Children.Add(header);

			// With no image, the middle row stays empty and the page holds only the header and
			// footer.
			if (_documentSource!=null)
			{
				DockPanel dockPanel = new DockPanel();
				dockPanel.VerticalAlignment = VerticalAlignment.Top;
				dockPanel.SetValue(Grid.RowProperty, 1);
				dockPanel.LastChildFill = true;
				dockPanel.Margin = new Thickness(10, 40, 10, 40);

				// An element has one parent, so a later call takes the image from the earlier page.
				var oldPanel = _documentSource.Parent as Panel;
				if (oldPanel != null)
					oldPanel.Children.Remove(_documentSource);
				dockPanel.Children.Add(_documentSource);
				gridContainer.Children.Add(dockPanel);
			}

			var footer = new ContentControl { Content = CreateDocumentFooter(1) };
			footer.SetValue(Grid.RowProperty, 2);
			gridContainer.Children.Add(footer);

			// The content area is the page size less the margins. For example, an 816x1056 page
			// with 48 on every side leaves 720x960, placed at (48,48).
			var width = PageSize.Width - (PageMargin.Left + PageMargin.Right);
			var height = PageSize.Height - (PageMargin.Top + PageMargin.Bottom);

			// The grid is never hosted in a window, so it has to be measured and arranged here;
			// otherwise it would have no layout when printed.
			gridContainer.Measure(new Size(width, height));
			gridContainer.Arrange(new Rect(PageMargin.Left, PageMargin.Top, width, height));

			return new DocumentPage(gridContainer);
		}

		private object CreateDocumentHeader()
		{
			var mainstack = new StackPanel();
			mainstack.Orientation = Orientation.Vertical;
			foreach (KeyValuePair<string, string> titleline in DocumentTitle)
			{
				// Long values wrap onto further lines, and the 20-unit side margins keep every
				// line indented from the content edges.
				var headerLine = new TextBlock
				{
					Margin = new Thickness(20, 3, 20, 3),
					Style = DocumentHeaderTextStyle,
					TextTrimming = TextTrimming.CharacterEllipsis,
					TextWrapping = TextWrapping.Wrap,
					Text = titleline.Key + ":  " + titleline.Value,
					HorizontalAlignment = System.Windows.HorizontalAlignment.Left
				};

				mainstack.Children.Add(headerLine);
			}
			return mainstack;
		}

		private object CreateDocumentFooter(int pageNumber)
		{
			Grid _footer = new Grid() { Margin = new Thickness(0, 10, 0, 0) };
			System.Windows.Controls.ColumnDefinition cd = new System.Windows.Controls.ColumnDefinition();
			cd.Width = new GridLength(0.5, GridUnitType.Star);

			// The timestamp is taken in UTC, not local time, at the moment the page is built.
			var leftText = new TextBlock
			{
				Style = DocumentFooterTextStyle,
				Text = DateTime.UtcNow.ToString("dd-MMM-yyy HH:mm")
			};
			_footer.Children.Add(leftText);

			// Right alignment puts the page text at the opposite end of the footer from the
			// left-aligned date.
			var rightText = new TextBlock
			{
				Style = DocumentFooterTextStyle,
				Text = "Page " + pageNumber + " of " + PageCount,
			};
			rightText.SetValue(Grid.ColumnProperty, 1);
			rightText.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
			_footer.Children.Add(rightText);

			return _footer;
		}

		private double MeasureHeight(FrameworkElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			element.Measure(PageSize);
			return element.DesiredSize.Height;
		}

		private void AddGridRow(Grid grid, GridLength rowHeight)
		{
			// A null grid is ignored rather than raising an error.
			if (grid == null) return;

			System.Windows.Controls.RowDefinition rd = new System.Windows.Controls.RowDefinition();
			rd.Height = rowHeight;
			grid.RowDefinitions.Add(rd);
		}

		#endregion
	}
}
