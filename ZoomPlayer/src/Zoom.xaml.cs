/*
 * Lets the user mark a zoom region as a rectangle (grid_rect) inside a canvas (canvas_map) and
 * reports it to listeners. The rectangle can be moved, resized by corner thumbs, stepped in or out
 * with SetZoomRect, and rescaled when the canvas resizes. grid_rect's Canvas.Left/Top, Width and
 * Height are the only shared state that these handlers read and write. After most changes, Calcute
 * turns that state into scale factors and fractional offsets and raises OnZoomChange. The m_Init
 * flag separates the first usable canvas size, which sets up the rectangle, from later resizes,
 * which keep it at the same fraction of the canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Diagnostics;


namespace ZoomPlayer
{
    /// <summary>
    /// Zoom.xaml の相互作用ロジック
    /// </summary>
    public partial class Zoom : UserControl
    {
        /// <summary>
        /// Listeners receive scalex and scaley as canvas size divided by rectangle size, and movex
        /// and movey as the rectangle's left and top divided by the canvas width and height.
        /// </summary>
        public delegate void ZoomChangeDelegate(double scalex, double scaley, double movex ,double movey);
        public event ZoomChangeDelegate OnZoomChange
        {
            remove
            {
                this.m_eventZoomChanged  -= value;
            }
            add
            {
                this.m_eventZoomChanged += value;
            }
        }

        /// <summary>
        /// False until the canvas first reports a positive size, and set back to false by Init, so
        /// the next size change sets up the rectangle again.
        /// </summary>
        private bool m_Init;
        private ZoomChangeDelegate m_eventZoomChanged;
        
       

        public Zoom()
        {
         
            m_Init = false;
            InitializeComponent();
        }

        /// <summary>
        /// Whichever axis moved more decides which edge follows the drag, so a diagonal drag
        /// changes only one edge per event. A horizontal move shifts the left edge while the right
        /// edge stays put, and is accepted only if the new left is at least 0 and the width stays
        /// non-negative. A vertical move shifts the top edge and checks only that the new top is at
        /// least 0.
        /// </summary>
        private void thumb_lefttop_DragDelta(object sender, DragDeltaEventArgs e)
        {

            if (Math.Abs(e.HorizontalChange) >= Math.Abs(e.VerticalChange))
            {
                //横向きの動きが大きい場合、横方向に展開

                double posx;
                posx = Canvas.GetLeft(grid_rect);

                if (posx + e.HorizontalChange >= 0 && grid_rect.Width - e.HorizontalChange >= 0)
                {
                    Canvas.SetLeft(grid_rect, posx + e.HorizontalChange);
                    grid_rect.Width = grid_rect.Width - e.HorizontalChange;
 

                }

            }
            else
            {
                //縦向きの動きが大きい場合、縦方向に展開
                double posy;
                posy = Canvas.GetTop(grid_rect);

                if (posy + (e.VerticalChange) >= 0)
                {
                    Canvas.SetTop(grid_rect, posy + e.VerticalChange);
                    grid_rect.Height = grid_rect.Height - e.VerticalChange;

                }

        

            }
            Trace.WriteLine("h=" + e.HorizontalChange.ToString() + "v=" + e.VerticalChange.ToString());
            Calcute();
        }

        /// <summary>
        /// A horizontal move grows or shrinks the width from the right edge, and is accepted only
        /// while the right edge stays within the canvas and the width stays non-negative. A
        /// vertical move shifts the top edge, as in the top-left handler.
        /// </summary>
        private void thumb_righttop_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Math.Abs(e.HorizontalChange) >= Math.Abs(e.VerticalChange))
            {
                    //横向きの動きが大きい場合、横方向に展開
                    double posx;
                    posx = Canvas.GetLeft(grid_rect);

                    if (grid_rect.Width + e.HorizontalChange + posx <= canvas_map.ActualWidth && grid_rect.Width + e.HorizontalChange >= 0)
                    {
                        grid_rect.Width = grid_rect.Width + e.HorizontalChange;


                    }

                }
                else
                {

                    //縦向きの動きが大きい場合、縦方向に展開
                    double posy;
                    posy = Canvas.GetTop(grid_rect);


                    if (posy + e.VerticalChange >= 0)
                    {

                        Canvas.SetTop(grid_rect, posy + e.VerticalChange);
                        grid_rect.Height = grid_rect.Height - e.VerticalChange;


                    }

            }
              Calcute();
        }

        private void thumb_leftbottom_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double tmpx = e.HorizontalChange;
            double tmpy = e.VerticalChange;
        }

        /// <summary>
        /// Resizes from the bottom-right corner and keeps the canvas aspect ratio by changing the
        /// other axis in proportion. Each axis is checked against the canvas on its own, so one
        /// side can grow while the other is refused at the edge.
        /// </summary>
        private void thumb_rightbottom_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Math.Abs(e.HorizontalChange) >= Math.Abs(e.VerticalChange))
            {
                //横方向の動き

                double posx;
                posx = Canvas.GetLeft(grid_rect);

                if (grid_rect.Width + e.HorizontalChange + posx <= canvas_map.ActualWidth)
                {
                    grid_rect.Width = grid_rect.Width + e.HorizontalChange;
                    
                }

                //アスペクト比を計算

                double tmpw;
                double posy;
                
                // H/W of the canvas: on an 800x600 canvas a drag of 8 to the right adds 6 to the
                // height.
                tmpw = 1.0/ (canvas_map.ActualWidth / canvas_map.ActualHeight);
                tmpw = e.HorizontalChange * tmpw;
                posy = Canvas.GetTop(grid_rect);

                if (grid_rect.Height + tmpw + posy <= canvas_map.ActualHeight)
                {
                    grid_rect.Height = grid_rect.Height + tmpw;
                    

                }

            }
            else
            {
                //縦方向の動き
                double posy;
                posy = Canvas.GetTop(grid_rect);

                if (grid_rect.Height + e.VerticalChange + posy <= canvas_map.ActualHeight)
                {
                    grid_rect.Height = grid_rect.Height + e.VerticalChange;
                }

                //アスペクト比を計算
                double tmpw;
                double posx;

                // W/H of the canvas: on an 800x600 canvas a drag of 6 down adds 8 to the width.
                tmpw = 1.0/(canvas_map.ActualHeight / canvas_map.ActualWidth);
                tmpw = e.VerticalChange * tmpw;
                posx = Canvas.GetLeft(grid_rect);

                if (grid_rect.Width + tmpw + posx <= canvas_map.ActualWidth)
                {
                    grid_rect.Width = grid_rect.Width + tmpw;
       

                }

      

            }

            Calcute();
        }

        /// <summary>
        /// Each axis is applied separately, and only when the whole rectangle stays inside the
        /// canvas, so a drag along an edge still slides along the free axis.
        /// </summary>
        private void thumb_move_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (e.HorizontalChange != 0.0)
            {
                double posx;
                posx = Canvas.GetLeft(grid_rect);

                if (posx + e.HorizontalChange >= 0 && posx + e.HorizontalChange + grid_rect.Width <= canvas_map.ActualWidth)
                {
                    Canvas.SetLeft(grid_rect, posx + e.HorizontalChange);

                }
            }
            if (e.VerticalChange != 0.0)
            {
                double posy;
                posy = Canvas.GetTop(grid_rect);

                if (posy + e.VerticalChange >= 0 && posy + e.VerticalChange + grid_rect.Height <= canvas_map.ActualHeight)
                {
                    Canvas.SetTop(grid_rect, posy + e.VerticalChange);
             
                }

   
            }
            // Listeners are notified for any non-zero drag, even when both moves were refused.
            if (e.HorizontalChange != 0.0 || e.VerticalChange != 0.0)
            {
                Calcute();

            }
        }

        /// <summary>
        /// Keeps the rectangle covering the same share of the canvas when the canvas resizes.
        /// </summary>
        private void canvas_map_SizeChanged(object sender, SizeChangedEventArgs e)
        {
   
            if (m_Init == true)
            {
                double rate1, rate2;


                // For example, a width going from 400 to 600 gives 1.5, so a left of 100 and width
                // of 200 become 150 and 300.
                rate1 = (e.NewSize.Width) / e.PreviousSize.Width;
                rate2 = (e.NewSize.Height) / e.PreviousSize.Height;
              
              

                double posx;
                double posy;
                
                
                if (rate1 != 1.0)
                {
               

                    posx = Canvas.GetLeft(grid_rect);
   
                    posx = posx * rate1;
           
                    Canvas.SetLeft(grid_rect, posx);
             

                    grid_rect.Width = grid_rect.Width * rate1;

                }
                if (rate2 != 1.0)
                {
   
                    posy = Canvas.GetTop(grid_rect);
        
                    posy = posy * rate2;
                 
                    Canvas.SetTop(grid_rect, posy);

                    grid_rect.Height = grid_rect.Height * rate2;


                }
                Calcute();

            }
            else {

                // The rectangle is set up only once both sides are positive, which waits out
                // zero-size layout passes. This branch does not call Calcute, so listeners hear
                // nothing until the next change.
                if (e.NewSize.Width > 0 && e.NewSize.Height > 0)
                {
                    m_Init = true;
                    

                    // An unset Width fills the canvas, so the first view shows the whole frame
                    // without zoom.
                    if (double.IsNaN(grid_rect.Width))
                    {
               
                        grid_rect.Width = e.NewSize.Width;

                    }
                    else
                    {
                        //すでに値が格納されている場合

                        double rate1;

                        double posx;

                        rate1 = (e.NewSize.Width) / e.PreviousSize.Width;

                        posx = Canvas.GetLeft(grid_rect);
                        Canvas.SetLeft(grid_rect,posx * rate1);
                        grid_rect.Width = grid_rect.Width * rate1;

                    }



                    if (double.IsNaN(grid_rect.Height))
                    {
                        grid_rect.Height = e.NewSize.Height;

                    }
                    else
                    {
                        //すでに値が格納されている場合

                        double rate2;

                        double posy;


                        rate2 = (e.NewSize.Height) / e.PreviousSize.Height;

                        posy = Canvas.GetTop(grid_rect);
                        Canvas.SetTop(grid_rect, posy * rate2);

                        grid_rect.Height = grid_rect.Height * rate2;

                    }
                }
            
            }

            
            
        }


        /// <summary>
        /// Example: on a 600x400 canvas, a 300x200 rectangle at (150,100) gives scales 2 and 2 and
        /// offsets 0.25 and 0.25. Nothing is computed when there are no listeners.
        /// </summary>
        private void Calcute()
        {
            if (m_eventZoomChanged != null)
            {
                double posx, posy;

                posx = Canvas.GetLeft(grid_rect);
                posy = Canvas.GetTop(grid_rect);

                 m_eventZoomChanged(canvas_map.ActualWidth / (grid_rect.Width), canvas_map.ActualHeight / (grid_rect.Height),
                     posx / canvas_map.ActualWidth, posy / canvas_map.ActualHeight);
            }
        }

        /// <summary>
        /// Called by the player on each new file, so the next canvas size change is handled as the
        /// first one.
        /// </summary>
        public void Init()
        {
            m_Init = false;
        }

        /// <summary>
        /// Each step is one sixth of the canvas per axis, whatever the size of zoom. Any value
        /// above 0 zooms in; 0 and below zoom out.
        /// </summary>
        public void SetZoomRect(int zoom)
        {
            //zoom= 1,2,3,・・・ 拡大
            //zoom= -1,-2,-3,・・・ 縮小


            double dx, dy;

            
            dx = canvas_map.ActualWidth / (double)(6);
            dy = canvas_map.ActualHeight / (double)(6);


            double x, y;
    
            x = Canvas.GetLeft(grid_rect);
            y = Canvas.GetTop(grid_rect);
      

            // Zooming in shrinks the rectangle by one step around its centre, for example 600x400
            // at (0,0) on a 600x400 canvas becomes 500x333.3 at (50,33.3). Nothing happens once
            // either side is no larger than a step.
            if (zoom > 0)
            {
                //拡大

                
                if (grid_rect.Width > dx && grid_rect.Height > dy)
                {
                    Canvas.SetLeft(grid_rect, x + (double)(dx / 2));
                    Canvas.SetTop(grid_rect, y + (double)(dy / 2));

          

                    grid_rect.Width = grid_rect.Width - dx;
                    grid_rect.Height = grid_rect.Height - dy;

                }


            }
            else
            {
                //縮小


 

                x = x - (dx / 2);
                // Zooming out grows the rectangle by one step around its centre, then pulls it
                // back inside the canvas. For example, width 500 at x=100 on a 600 canvas gives
                // x=50 and width 600, which overhangs by 50, so x becomes 0.
                dx = grid_rect.Width + dx;

                #region X座標
                if (x < 0 && dx > canvas_map.ActualWidth)
                {
                    //座標移動で辻褄が合わない場合
                    //→幅は縮小する

                    x = 0;
                    dx = canvas_map.ActualWidth;

                }
                else if (x < 0 && dx <= canvas_map.ActualWidth)
                {
                    //座標移動で辻褄が合う場合
                    x = 0;
                    dx = dx + Math.Abs(x);
                }

                else if (x >= 0 && x + dx > canvas_map.ActualWidth)
                {
                    x = x - ((x + dx) - canvas_map.ActualWidth);


                }

                #endregion

                // These final clamps keep the left edge at 0 or more and the right edge within the
                // canvas, whichever branch ran above.
                if (x < 0)
                {
                    x = 0;
                }
                if (dx > canvas_map.ActualWidth - x)
                {
                    dx = canvas_map.ActualWidth - x;

                }
  

                Canvas.SetLeft(grid_rect, x);
                grid_rect.Width = dx;



                // The vertical pass mirrors the horizontal one, with the height and the top.
                y = y - (dy / 2);
                dy = dy + grid_rect.Height;
                #region Y軸
                if (y < 0 && dy > canvas_map.ActualHeight)
                {
                    y = 0;
                    dy = canvas_map.ActualHeight;

                }
                else if (x < 0 && dy <= canvas_map.ActualHeight)
                {
                    y = 0;
                    dy = dy + Math.Abs(y);
                }

                else if (y >= 0 && y + dy > canvas_map.ActualHeight)
                {
                    y = y - ((y + dy) - canvas_map.ActualHeight);

                }
                #endregion

                if (y < 0)
                {
                    y = 0;
                }

                if (dy > canvas_map.ActualHeight - y)
                {
                    dy = canvas_map.ActualHeight - y;

                }

                Canvas.SetTop(grid_rect, y);
                grid_rect.Height = dy;


            }
            Calcute();
        }
    }
}
