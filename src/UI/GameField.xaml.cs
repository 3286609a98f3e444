/*
 * Grid that, once loaded outside design mode, adds the shared Program.MainParent as its top layer.
 * While DigiPlatform.DigiApp.Status is not Activated, it fades a demo viewbox in and out. With
 * more than one screen, it captures itself as Program.GameFieldBrush and then shows the Secondary
 * window. That window's constructor paints its background from this brush, so the brush has to be
 * set first.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Windows.Annotations;

namespace EQL.UI {
    /// <summary>
    /// Interaction logic for GameField.xaml
    /// </summary>
    public partial class GameField : Grid {
        /// <summary>
        /// Opacity rises from 0 to 1 over 5 s and falls back, so one cycle lasts 10 s and repeats
        /// until replaced.
        /// </summary>
        static readonly System.Windows.Media.Animation.DoubleAnimation _demoFader = new DoubleAnimation(0.0, 1.0, new System.Windows.Duration(TimeSpan.FromSeconds(5))) { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever, };
        public GameField() {
            InitializeComponent();
            if(!TriviaEngine.Extensions.IsInDesignMode)
                Loaded +=(S, E)=> {
                    try {
                        if(DigiPlatform.DigiApp.Status != DigiPlatform.Status.Activated)
                            vbDemo.BeginAnimation(Viewbox.OpacityProperty, _demoFader);
                        // If MainParent already has a parent, Add throws, and the catch skips the
                        // z-index and mirror steps.
                        Children.Add(Program.MainParent);
                        SetZIndex(Program.MainParent, 3);
                        if(System.Windows.Forms.Screen.AllScreens.Length > 1) {
                            Program.GameFieldBrush = new VisualBrush(this);
                            Windows.Secondary.Instance.Show();
                        }
                    } catch { Console.WriteLine("Some Exception Was Caught."); }
                };
        }
    }
}
