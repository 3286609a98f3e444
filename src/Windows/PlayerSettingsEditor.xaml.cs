/*
 * Code-behind for the player settings window. It builds its XAML content and, unless
 * TriviaEngine.Extensions.IsInDesignMode is true, adds Program.PlayerSettingsCommands so the
 * commands raised inside it are handled here. It keeps no state of its own.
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

namespace EQL.Windows {
    /// <summary>
    /// Interaction logic for PlayerSettingsEditor.xaml
    /// </summary>
    public partial class PlayerSettingsEditor : Window {
        public PlayerSettingsEditor() {
            InitializeComponent();
            if(!TriviaEngine.Extensions.IsInDesignMode) {
                CommandBindings.AddRange(Program.PlayerSettingsCommands);
            }
        }
    }
}
