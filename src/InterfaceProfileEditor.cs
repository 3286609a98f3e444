/*
 * Code-behind for a window that builds its XAML-defined content and, unless
 * TriviaEngine.Extensions.IsInDesignMode is true, adds the bindings in
 * DigiPlatform.FileMenuItemModel.Commands so the window itself handles those commands.
 */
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
    /// Interaction logic for InterfaceProfileEditor.xaml
    /// </summary>
    public partial class InterfaceProfileEditor : Window {
        public InterfaceProfileEditor() {
            InitializeComponent();
            // In design mode this step is skipped, so the designer builds the window with no
            // command bindings.
            if(!TriviaEngine.Extensions.IsInDesignMode)
                CommandBindings.AddRange(DigiPlatform.FileMenuItemModel.Commands);
        }
    }
}
