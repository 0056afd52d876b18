/*
 * Prints one or more images, one per page, after the user confirms the standard print dialog.
 * PrintDocument builds a FixedDocument whose pages come from GeneratePageContent, each holding a
 * centered Image in a grid the size of the printer's imageable area. It then sends all pages as
 * one job named after the main window's title.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Printing;

namespace Common.Infrastructure.Common
{
    public class PrintHelper
    {
        public static void Print(ImageSource initializedImageSource, Thickness? margin = null)
        {
            Print(new[] { initializedImageSource }, margin);
        }

        public static void Print(IEnumerable<ImageSource> initializedImageSources, Thickness? margin = null)
        {
            var printDialog = new PrintDialog();
            var dialog = printDialog.ShowDialog();
            // ShowDialog gives null or false on cancel, and only an explicit true prints. With no
            // margin given, images may reach the edges of the imageable area.
            if (dialog.HasValue && dialog.Value)
            {
                PrintDocument(printDialog, initializedImageSources, margin ?? new Thickness(0));
            }
        }

        private static void PrintDocument(PrintDialog printDialog, IEnumerable<ImageSource> initializedImageSources, Thickness margin)
        {
            // The borderless setting goes on the ticket before capabilities are read, so the
            // reported imageable area matches it. Without an imageable area, nothing is printed.
            printDialog.PrintTicket.PageBorderless = PageBorderless.None;

            var pageImageableArea = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket).PageImageableArea;
            if (pageImageableArea == null)
            {
                return;
            }

            var pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

            var fixedDocument = new FixedDocument();
            fixedDocument.DocumentPaginator.PageSize = pageSize;

            foreach (var initializedImageSource in initializedImageSources)
            {
                var pageContent = GeneratePageContent(initializedImageSource, pageImageableArea, pageSize, margin);
                if (pageContent != null)
                {
                    fixedDocument.Pages.Add(pageContent);
                }
            }

            // Pages that could not be built are skipped, and a document with no pages is never
            // sent, so an empty list prints nothing.
            if (fixedDocument.Pages.Any())
            {
                printDialog.PrintDocument(fixedDocument.DocumentPaginator, Application.Current.MainWindow.Title);
            }
        }

        private static PageContent GeneratePageContent(ImageSource initializedImageSource, PageImageableArea pageImageableArea, Size pageSize, Thickness margin)
        {
            if (pageImageableArea == null)
            {
                return null;
            }

            var imageableArea = new Size(pageImageableArea.ExtentWidth, pageImageableArea.ExtentHeight);
            // Images larger than the area minus the margins shrink uniformly to fit, while smaller
            // ones keep their size. For example, an area 768 wide with 20 on each side leaves 728,
            // so an 800-wide image is scaled and a 600-wide one is not.
            var stretchStyle = initializedImageSource.Width > imageableArea.Width - margin.Left - margin.Right ||
                               initializedImageSource.Height > imageableArea.Height - margin.Top - margin.Bottom
                ? Stretch.Uniform
                : Stretch.None;

            var image = new Image
            {
                Source = initializedImageSource,
                Margin = margin,
                Stretch = stretchStyle,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            var grid = new Grid
            {
                Width = imageableArea.Width,
                Height = imageableArea.Height
            };
            grid.Children.Add(image);

            var fixedPage = new FixedPage
            {
                Width = pageSize.Width,
                Height = pageSize.Height
            };
            fixedPage.Children.Add(grid);

            var pageContent = new PageContent();
            ((System.Windows.Markup.IAddChild)pageContent).AddChild(fixedPage);

            // Pages built in code are never shown on screen, so layout is forced here to compute
            // sizes and positions before printing.
            pageContent.Measure(imageableArea);
            pageContent.Arrange(new Rect(new Point(), imageableArea));
            pageContent.UpdateLayout();

            return pageContent;
        }
    }
}
