/*
 * Fades a track mark out over time. It counts rendered frames, and after 300 it lowers opacity by
 * 0.1 per frame until the opacity drops below zero. It then collapses the mark and stops listening
 * to the frame event.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RotationControlledDirection
{
    public partial class tracks
    {
        /// <summary>
        /// Number of frames the mark stays unchanged before fading starts.
        /// </summary>
        int TimeTillFade = 300;
        int Time = 0;
        public tracks()
        {
            InitializeComponent();

            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
            
        }

        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            Time++;

            if (Time > TimeTillFade)
            {
                LayoutRoot.Opacity -= .1;
                if (LayoutRoot.Opacity < 0)
                {
                    LayoutRoot.Visibility = Visibility.Collapsed;
                    CompositionTarget.Rendering -= new EventHandler(CompositionTarget_Rendering);
                }
            }
        }
    }
}
