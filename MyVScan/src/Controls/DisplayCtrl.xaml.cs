/*
 * Builds the device's start-up screen, a 240 by 400 one-bit image with an optional short message.
 * An image the user picks, or a render of the splash panel, is cropped, dithered to black and
 * white and converted to 1bpp. The result is written to a fixed bitmap under local application
 * data and shown in the preview. The check box and radio button handlers choose the message text
 * from the maintenance page or from free text, and they resize the image and the message strip.
 * selectSplash and tempSplashFileName are public state tied to that fixed file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;
using System.Windows.Interop;

namespace MyVScan.Controls
{
    /// <summary>
    /// Interaction logic for DisplayCtrl.xaml
    /// </summary>
    public partial class DisplayCtrl : UserControl
    {
        MainWindow _main;
        /// <summary>
        /// Set once a conversion succeeds; a failed conversion and the logo check box clear it,
        /// and the box sets it again only when the splash file exists.
        /// </summary>
        public bool selectSplash = false;
        public string tempSplashFileName = string.Empty;
        public string tempSplashPath = string.Empty;
        public DisplayCtrl()
        {
            InitializeComponent();
            // Creates the folder under local application data at construction so that later saves
            // have a place to write.
            tempSplashPath = Path.Combine(new string[] { System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PELRAVAN\\MyvScan" });
            if (!Directory.Exists(tempSplashPath))
                Directory.CreateDirectory(tempSplashPath);
            this.tempSplashFileName = Path.Combine(new string[] { tempSplashPath + "\\Splash.bmp" });
            _main = Application.Current.MainWindow as MainWindow;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Any file chosen here goes through the same crop, dither and save path as a rendered
            // splash.
            openFileDialog.Filter = MyVScan.Properties.Resources.ImageFilter;
            openFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (openFileDialog.ShowDialog() == true)
            {
                ConvertBitmapToSplash(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Renders the splash panel at 240 by 400 pixels and 96 dpi, writes it as a BMP to
        /// filename, then converts that file into the device splash.
        /// </summary>
        public void SaveSplashToBitmap(string filename)
        {
            DrawingVisual content = new DrawingVisual();
            using (DrawingContext ctx = content.RenderOpen())
            {
                VisualBrush brush = new VisualBrush();
                // AutoLayoutContent lets the panel be laid out for the brush, so it is drawn even
                // when it is not visible on screen.
                brush.AutoLayoutContent = true;
                brush.Visual = splashPanel;
                ctx.DrawRectangle(brush, null, new Rect(0, 0, 240, 400));
            }

            //輸出圖像
            RenderTargetBitmap bmp2 = new RenderTargetBitmap(240, 400, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
            bmp2.Render(content);
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp2));
            using (Stream stm = File.Create(filename))
            {
                encoder.Save(stm);
            }
            ConvertBitmapToSplash(filename);
        }

        /// <summary>
        /// Failure at any step shows a message and leaves no splash: the file, the preview,
        /// selectSplash and the logo check box are all cleared.
        /// </summary>
        public void ConvertBitmapToSplash(string filename)
        {
            try
            {
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(filename);
                // Fixed 240 by 400 one-bit target; the dithered source may be smaller, since the
                // filter crops rather than scales.
                System.Drawing.Bitmap newBmp = new System.Drawing.Bitmap(240, 400, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                System.Drawing.Bitmap newSplashBmp = image_filter(bmp);
                // newBmp is passed by reference, and whatever it holds afterwards is what is saved
                // and previewed.
                Zennotia.CalApp.Common.ImageConv.Conv1bpp(ref newBmp, newSplashBmp);

                bmp.Dispose();
                newSplashBmp.Dispose();
                if (!System.IO.Directory.Exists(tempSplashPath))
                    System.IO.Directory.CreateDirectory(tempSplashPath);
                // The folder is checked again because it may have been removed since construction.
                newBmp.Save(this.tempSplashFileName, System.Drawing.Imaging.ImageFormat.Bmp);
                // ChangeBitmapToImageSource disposes newBmp, so newBmp must not be used after this
                // call.
                image.Source = ChangeBitmapToImageSource(newBmp);
                this.selectSplash = true;
                AddLogoChk.IsChecked = true;
            }
            catch
            {
                // Also removes a splash file left by an earlier successful conversion.
                if (File.Exists(this.tempSplashFileName))
                    File.Delete(this.tempSplashFileName);
                image.Source = null;
                this.selectSplash = false;
                AddLogoChk.IsChecked = false;
                MessageBox.Show(_main, MyVScan.Properties.Resources.LoadSplashFailed);
            }
        }

        //負責灰度圖像化的函數原型image_filter
        System.Drawing.Bitmap image_filter(System.Drawing.Bitmap bmp)
        {
            // Keeps the top-left 240 by 400 pixels, or the whole image if it is smaller: 800 by
            // 600 gives 240 by 400, while 100 by 50 stays 100 by 50. It then dithers the result to
            // pure black and white.
            int x, y, idx, tmp;
            System.Drawing.Color color;
            System.Drawing.Bitmap image1;

            int goalWidth = 240;
            int goalHeight = 400;

            image1 = new System.Drawing.Bitmap(goalWidth, goalHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            if (bmp.Width <= goalWidth)
                goalWidth = bmp.Width;
            if (bmp.Height <= goalHeight)
                goalHeight = bmp.Height;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, goalWidth, goalHeight);
            image1 = bmp.Clone(rect, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Gray values and error sums are held as short so that spread error can go below 0 or
            // above 255 without wrapping.
            short[] gray_data = new short[image1.Width * image1.Height];
            short[] outbuf = new short[image1.Width * image1.Height];

            for (y = 0; y < image1.Height; y++)
            {
                for (x = 0; x < image1.Width; x++)
                {
                    color = image1.GetPixel(x, y);
                    // Weighted sum of red, green and blue; pure red 255 gives 76.5, truncated to
                    // 76.
                    gray_data[y * image1.Width + x] = (short)(color.R * 0.3 + color.G * 0.59 + color.B * 0.11);
                }
            }

            for (y = 0; y < image1.Height; y++)
            {
                for (x = 0; x < image1.Width; x++)
                {
                    idx = y * image1.Width + x;
                    // The threshold is 128: below it the pixel becomes black (0), otherwise white
                    // (1).
                    if (gray_data[idx] < 128)
                        outbuf[idx] = 0;
                    else
                        outbuf[idx] = 1;
                    // The error is what the chosen level missed by. Gray 100 gives black and +100;
                    // gray 200 gives white and -55.
                    tmp = gray_data[idx] - 255 * outbuf[idx];
                    // Floyd–Steinberg error diffusion passes 7/16 to the right, 3/16 down-left,
                    // 5/16 down and 1/16 down-right. With error +100, the right pixel gains 700>>4
                    // = 43; with -55, the arithmetic shift gives -385>>4 = -25.
                    if ((x + 1) < image1.Width)
                        gray_data[(y) * image1.Width + x + 1] += (short)((tmp * 7) >> 4);
                    if ((y + 1) < image1.Height && x > 0)
                            gray_data[(y + 1) * image1.Width + x - 1] += (short)((tmp * 3) >> 4);
                    if ((y + 1) < image1.Height)
                            gray_data[(y + 1) * image1.Width + x] += (short)((tmp * 5) >> 4);
                    if ((y + 1) < image1.Height && (x + 1) < image1.Width)
                            gray_data[(y + 1) * image1.Width + x + 1] += (short)(tmp >> 4);
                }
            }

            for (y = 0; y < image1.Height; y++)
            {
                for (x = 0; x < image1.Width; x++)
                {
                    // Writes the final pixel as opaque white or black.
                    if (outbuf[y * image1.Width + x] == 1)
                        image1.SetPixel(x, y, System.Drawing.Color.FromArgb(255, 255, 255));
                    else image1.SetPixel(x, y, System.Drawing.Color.FromArgb(0, 0, 0));
                }
            }
            return image1;
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);
        public ImageSource ChangeBitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap creates a GDI handle that WPF copies from, so the handle is freed with
            // DeleteObject once the copy exists.
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource wpfBitmap = Imaging.CreateBitmapSourceFromHBitmap(
                hBitmap, IntPtr.Zero, Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            if (!DeleteObject(hBitmap))
            {
                this.Dispatcher.Invoke(new Action(() => { 
                    MessageBox.Show(_main, MyVScan.Properties.Resources.LoadSplashFailed); 
                }));
            }
            // Disposes the caller's bitmap, which takes its ownership.
            bitmap.Dispose();
            return wpfBitmap;
        }

        private void AddLogoChk_Click(object sender, RoutedEventArgs e)
        {
            // Ticking is refused only when no splash file exists at the path the display page
            // holds.
            if (AddLogoChk.IsChecked.Value == false) 
                selectSplash = false;
            else
                if (File.Exists(_main._DisplayPage.tempSplashFileName))
                    selectSplash = true;    
                else
                    AddLogoChk.IsChecked = false;
            SetUI();
        }

        private void StartTextChk_Click(object sender, RoutedEventArgs e)
        {
            SetStartupText();
            SetUI();
        }

        /// <summary>
        /// Does nothing when the start-up text box is unchecked. Because the three options are
        /// radio buttons in one panel, at most one of them sets msg1.
        /// </summary>
        public void SetStartupText()
        {
            if (StartTextChk.IsChecked == true)
            {
                // Owner name, phone and ID are joined with "/".
                if (displayOwnerNameChk.IsChecked == true)
                    msg1.Text = _main._MaintenancePage.OwnerTextbox.Text + "/" + _main._MaintenancePage.OwnerTelTextbox.Text + "/" + _main._MaintenancePage.IDTextbox1.Text;

                if (displayUserNameChk.IsChecked == true)
                    msg1.Text = _main._MaintenancePage.UserTextbox.Text + "/" + _main._MaintenancePage.UserTelTextbox.Text + "/" + _main._MaintenancePage.IDTextbox1.Text;

                if (addMsgChk.IsChecked == true)
                    msg1.Text = addText.Text;
            }
        }

        private void DisplayCalChk_Click(object sender, RoutedEventArgs e)
        {
            SetUI();
        }

        /// <summary>
        /// The image and the message strip share 240 units of height: 216 plus 24 with text, or 240
        /// plus 0 without.
        /// </summary>
        public void SetUI()
        {
            if (StartTextChk.IsChecked.Value)
            {
                dock1.Height = 24;
                image.Height = 240 - 24;
            }
            else
            {
                image.Height = 240;
                dock1.Height = 0;
            }
        }

        /// <summary>
        /// Click events from the panel's children bubble here, and only radio buttons are handled,
        /// matched by their x:Name.
        /// </summary>
        private void Startup_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is RadioButton)
            {
                switch ((e.OriginalSource as RadioButton).Name)
                {
                    case "displayOwnerNameChk":
                        msg1.Text = _main._MaintenancePage.OwnerTextbox.Text + "/" + _main._MaintenancePage.OwnerTelTextbox.Text + "/" + _main._MaintenancePage.IDTextbox1.Text;
                        break;
                    case "displayUserNameChk":
                        msg1.Text = _main._MaintenancePage.UserTextbox.Text + "/" + _main._MaintenancePage.UserTelTextbox.Text + "/" + _main._MaintenancePage.IDTextbox1.Text;
                        break;
                    case "addMsgChk":
                        msg1.Text = addText.Text;
                        break;
                }
            }
        }

        /// <summary>
        /// msg1 mirrors the free text on every change, whichever radio button is selected.
        /// </summary>
        private void addText_TextChanged(object sender, TextChangedEventArgs e)
        {
            msg1.Text = addText.Text;
        }

        /// <summary>
        /// msg1 mirrors this box, so typing is refused once the laid-out preview passes two lines.
        /// </summary>
        private void addText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (msg1.LineCount > 2)
                e.Handled = true;
        }
    }
}
