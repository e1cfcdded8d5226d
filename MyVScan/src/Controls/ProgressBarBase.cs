/*
 * Progress bar that picks up an animated image part from its template.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace MyVScan.Controls
{
    class ProgressBarBase : ProgressBar
    {
        public GifImage _image;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Stays null when the template has no GifImage named "image".
            this._image = this.GetTemplateChild("image") as GifImage;
        }
    }
}
