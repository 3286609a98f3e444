using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Windows.Annotations;

namespace EQL.Windows {
    /// <summary>
    /// Interaction logic for Secondary.xaml
    /// </summary>
    public partial class Secondary : Window {
        public static Secondary Instance => _instance ?? new Secondary(); static Secondary _instance = null;
        /// <summary>
        /// Whether the mirror window is showing; asks without building one, so any screen count
        /// will do.
        /// </summary>
        public static bool IsShowing => _instance?.IsVisible == true;
        public Secondary() {
            _instance = this;
            InitializeComponent();
            if(!TriviaEngine.Extensions.IsInDesignMode) {
                // GameFieldBrush must be set before this constructor runs. GameField sets it to a
                // VisualBrush of itself, so this window mirrors the live field.
                Background = Program.GameFieldBrush;
                // AllScreens[1] is the second monitor, so at least two screens must exist.
                // GameField checks this before calling Instance.
                Top = System.Windows.Forms.Screen.AllScreens[1].WorkingArea.Top;
                Left = System.Windows.Forms.Screen.AllScreens[1].WorkingArea.Left;
                Content = Program.SecondaryParent;
                // Maximizing waits for Loaded so the window fills the screen that Top and Left
                // placed it on.
                Loaded+=(S,E)=>WindowState=WindowState.Maximized;
                // Maximizing a shown window activates it in spite of ShowActivated, so the main
                // window, which holds every game key, takes the keyboard back.
                Loaded+=(S,E)=>Application.Current.MainWindow.Activate();
            }
        }
        protected override void OnClosed(EventArgs e) { _instance = null; base.OnClosed(e); }
    }
}
