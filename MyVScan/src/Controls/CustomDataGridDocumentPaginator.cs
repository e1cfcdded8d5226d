/*
 * Builds printable pages from the rows of a DataGrid. The constructor takes the grid's visible
 * columns and its items, measures every row at the page's content width and splits the rows into
 * pages, so PageCount is known at once. Each page holds the column headings, its rows and a date
 * and page-number footer; the first page also carries the header lines ("Key:  Value"). Bound
 * columns print their binding's text, template columns their cell template.
 */
namespace MyVScan.Controls
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Media;

	#endregion

	public class CustomDataGridDocumentPaginator : DocumentPaginator
	{
		#region Properties

		public List<KeyValuePair<string, string>> DocumentTitle { get; set; }
		public Thickness PageMargin { get; set; }

		#region Overrides

		public override Size PageSize { get; set; }

		public override bool IsPageCountValid
		{
			get { return true; }
		}

		public override int PageCount
		{
			get { return _pageStarts.Count; }
		}

		public override IDocumentPaginatorSource Source
		{
			get { return null; }
		}

		#endregion

		#endregion

		#region Fields

		private readonly List<DataGridColumn> _columns;
		private readonly List<object> _items;
		/// <summary>
		/// Index of the first item of each page; a page runs to the next page's first item.
		/// </summary>
		private readonly List<int> _pageStarts = new List<int>();

		#endregion

		public CustomDataGridDocumentPaginator(DataGrid documentSource, List<KeyValuePair<string, string>> documentTitle, Size pageSize, Thickness pageMargin)
		{
			DocumentTitle = documentTitle;
			PageSize = pageSize;
			PageMargin = pageMargin;
			_columns = documentSource.Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();
			_items = documentSource.Items.Cast<object>().Where(i => i != CollectionView.NewItemPlaceholder).ToList();

			// Each row goes on the current page while it fits; a row taller than a whole page
			// still gets a page of its own.
			double fixedHeight = MeasureHeight(CreateTableHeader()) + MeasureHeight(CreateDocumentFooter(1));
			double room = ContentHeight - fixedHeight - MeasureHeight(CreateDocumentHeader());
			double used = 0;
			_pageStarts.Add(0);
			for (int i = 0; i < _items.Count; i++)
			{
				double height = MeasureHeight(CreateRow(i));
				if (used > 0 && used + height > room)
				{
					_pageStarts.Add(i);
					used = 0;
					room = ContentHeight - fixedHeight;
				}
				used += height;
			}
		}

		#region Methods

		private double ContentWidth
		{
			get { return PageSize.Width - (PageMargin.Left + PageMargin.Right); }
		}

		private double ContentHeight
		{
			get { return PageSize.Height - (PageMargin.Top + PageMargin.Bottom); }
		}

		public override DocumentPage GetPage(int pageNumber)
		{
			var rows = new StackPanel();
			if (pageNumber == 0)
				rows.Children.Add(CreateDocumentHeader());
			rows.Children.Add(CreateTableHeader());
			int end = pageNumber + 1 < _pageStarts.Count ? _pageStarts[pageNumber + 1] : _items.Count;
			for (int i = _pageStarts[pageNumber]; i < end; i++)
				rows.Children.Add(CreateRow(i));

			var page = new DockPanel();
			var footer = CreateDocumentFooter(pageNumber + 1);
			DockPanel.SetDock(footer, Dock.Bottom);
			page.Children.Add(footer);
			page.Children.Add(rows);

			// The page is never hosted in a window, so it is measured and arranged here.
			page.Measure(new Size(ContentWidth, ContentHeight));
			page.Arrange(new Rect(PageMargin.Left, PageMargin.Top, ContentWidth, ContentHeight));
			return new DocumentPage(page);
		}

		private FrameworkElement CreateDocumentHeader()
		{
			var mainstack = new StackPanel { Margin = new Thickness(0, 0, 0, 10) };
			foreach (KeyValuePair<string, string> titleline in DocumentTitle)
			{
				mainstack.Children.Add(new TextBlock
				{
					Margin = new Thickness(20, 3, 20, 3),
					TextWrapping = TextWrapping.Wrap,
					Text = titleline.Key + ":  " + titleline.Value
				});
			}
			return mainstack;
		}

		private FrameworkElement CreateTableHeader()
		{
			var grid = CreateRowGrid();
			for (int c = 0; c < _columns.Count; c++)
			{
				var text = new TextBlock { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Text = Convert.ToString(_columns[c].Header) };
				AddCell(grid, c, text);
			}
			return grid;
		}

		private FrameworkElement CreateRow(int index)
		{
			object item = _items[index];
			var grid = CreateRowGrid();
			for (int c = 0; c < _columns.Count; c++)
			{
				FrameworkElement content;
				if (_columns[c] is DataGridBoundColumn)
				{
					var text = new TextBlock { TextWrapping = TextWrapping.Wrap, DataContext = item };
					text.SetBinding(TextBlock.TextProperty, ((DataGridBoundColumn)_columns[c]).Binding);
					content = text;
				}
				else if (_columns[c] is DataGridTemplateColumn)
				{
					content = new ContentPresenter { Content = item, ContentTemplate = ((DataGridTemplateColumn)_columns[c]).CellTemplate };
				}
				else
				{
					content = new TextBlock();
				}
				AddCell(grid, c, content);
			}
			return grid;
		}

		/// <summary>
		/// Column widths share the content width in proportion to the grid's own column widths.
		/// </summary>
		private Grid CreateRowGrid()
		{
			var grid = new Grid();
			foreach (DataGridColumn column in _columns)
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(column.ActualWidth > 0 ? column.ActualWidth : 1, GridUnitType.Star) });
			return grid;
		}

		private void AddCell(Grid grid, int column, FrameworkElement content)
		{
			content.Margin = new Thickness(3, 1, 3, 1);
			var border = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0.5), Child = content };
			Grid.SetColumn(border, column);
			grid.Children.Add(border);
		}

		private FrameworkElement CreateDocumentFooter(int pageNumber)
		{
			var footer = new Grid { Margin = new Thickness(0, 10, 0, 0) };
			footer.Children.Add(new TextBlock { Text = DateTime.UtcNow.ToString("dd-MMM-yyy HH:mm") });
			footer.Children.Add(new TextBlock
			{
				Text = "Page " + pageNumber + " of " + PageCount,
				HorizontalAlignment = HorizontalAlignment.Right
			});
			return footer;
		}

		private double MeasureHeight(FrameworkElement element)
		{
			element.Measure(new Size(ContentWidth, double.PositiveInfinity));
			return element.DesiredSize.Height;
		}

		#endregion
	}
}
