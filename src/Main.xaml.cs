/*
 * Code-behind for the main window, reached through Instance. Outside design mode, its constructor
 * attaches Program's main command and key bindings and waits until the window has loaded to call
 * Program.StartUp. Its handlers start copy drags of a control's content and pass create and edit
 * clicks to the XmlMenuItemModel in the clicked element's DataContext.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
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

namespace EQL {
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main: Window{ public static Main Instance => _instance ?? new Main(); static Main _instance = null;
        public Main() {
            // Registering before InitializeComponent makes Instance return this window from here
            // on. Until then, Instance builds a new window, which registers itself.
            _instance = this;
            InitializeComponent();

            if(!TriviaEngine.Extensions.IsInDesignMode) {
                CommandBindings.AddRange(Program.MainCommandBindings);
                InputBindings.AddRange(Program.MainKeyBindings);

                Loaded+=(S,E)=>Program.StartUp();
            }
        }
        /// <summary>
        /// Clearing the field makes the next Instance call build a fresh window, because a closed
        /// window cannot be shown again.
        /// </summary>
        protected override void OnClosed(EventArgs e) { _instance = null; base.OnClosed(e); }

        // A bonus or penalty goes to a player panel as a boxed int.
        void DragBonusOrPenalty(object sender, System.Windows.Input.MouseEventArgs e) {
            // Only a move made with the left button held starts the drag, and the drag offers the
            // control's Content as a copy.
            if(e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragDrop.DoDragDrop((DependencyObject)sender, ((ContentControl)sender).Content, DragDropEffects.Copy);
        }
        void CreateSource(object sender, RoutedEventArgs e) => ((TriviaEngine.Models.XmlMenuItemModel)((FrameworkElement)sender).DataContext).CreateAction();
        void EditSource(object sender, RoutedEventArgs e) => ((TriviaEngine.Models.XmlMenuItemModel)((FrameworkElement)sender).DataContext).EditAction();
    }
}
