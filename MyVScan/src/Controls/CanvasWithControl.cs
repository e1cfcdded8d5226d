/*
 * Lays its children side by side as fixed 660 by 410 pages and slides between them with an
 * animated horizontal translation. Move resets every child and animates to the chosen page. When
 * the animation completes, the pages on either side are skewed, dimmed and disabled, so they look
 * like folded previews next to the current page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MyVScan.Controls
{
    class CanvasWithControl : Canvas
    {
        /// <summary>
        /// Page width, which is also the distance the translation moves for each page step.
        /// </summary>
        private const double _width = 660.0;
        private const double _height = 410.0;
        public static int DefaultNum = 100;
        private int Index;
        private TranslateTransform _translate = new TranslateTransform();
        private DoubleAnimation animation;

        public CanvasWithControl()
        {
            this.RenderTransform = _translate;
        }

        public void Move(int index)
        {
            this.Index = index;

            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                SkewTransform transform = new SkewTransform();
                transform.AngleY = 0.0;
                transform.AngleX = 0.0;
                transform.CenterY = 0.0;
                transform.CenterX = 0.0;
                this.InternalChildren[i].RenderTransform = transform;
                this.InternalChildren[i].IsEnabled = true;
                this.InternalChildren[i].Opacity = 1.0;
            }

            // Example: index 2 animates X to -1320 over 500 ms. Child 2 is arranged at 2*660+85 =
            // 1405, so it ends at 85, the same place child 0 starts.
            animation = new DoubleAnimation(-index * _width, TimeSpan.FromMilliseconds(500));
            animation.DecelerationRatio = 0.2;
            animation.AccelerationRatio = 0.2;
            animation.Completed += animation_Completed;
            _translate.BeginAnimation(TranslateTransform.XProperty, animation);
        }

        void animation_Completed(object sender, EventArgs e)
        {
            // The handler is detached before the neighbours are styled, and each Move creates a
            // new animation. Index must name an existing child, because the neighbours are looked
            // up at Index-1 and Index+1.
            animation.Completed -= animation_Completed;
            if (Index != 0)
            {
                // The left neighbour is skewed 20 degrees about its right edge (650); the right
                // neighbour mirrors this with 340 degrees, that is -20, about its left edge.
                SkewTransform transform = new SkewTransform();
                transform.AngleY = 20.0;
                transform.AngleX = 0.0;
                transform.CenterY = 0.0;
                transform.CenterX = 650.0;
                this.InternalChildren[Index - 1].RenderTransform = transform;
                this.InternalChildren[Index - 1].IsEnabled = false;
                this.InternalChildren[Index - 1].Opacity = 0.5;
            }
            if (Index != this.InternalChildren.Count - 1)
            {
                SkewTransform transform = new SkewTransform();
                transform.AngleY = 340.0;
                transform.AngleX = 0.0;
                transform.CenterY = 0.0;
                transform.CenterX = 0.0;
                this.InternalChildren[Index + 1].RenderTransform = transform;
                this.InternalChildren[Index + 1].IsEnabled = false;
                this.InternalChildren[Index + 1].Opacity = 0.5;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // 830 is one page plus the 85 margin on each side, so the edges of the neighbouring
            // pages show beside the current one.
            Size size = new Size(830.0, _height);
            foreach (UIElement element in this.InternalChildren)
            {
                element.Measure(new Size(_width, _height));
            }
            return size;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                this.InternalChildren[i].Arrange(new Rect(i * _width + 85, 0.0, _width, _height));
            }
            return arrangeSize;
        }
    }
}
