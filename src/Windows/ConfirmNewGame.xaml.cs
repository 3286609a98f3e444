/*
 * Confirmation window for starting a new game, kept reachable through Instance. Each button sets
 * DialogResult, which closes the window and makes ShowDialog return true for btnNewGame or false
 * for btnCancel.
 */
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
    /// Interaction logic for ConfirmNewGame.xaml
    /// </summary>
    public partial class ConfirmNewGame: Window { public static ConfirmNewGame Instance => _instance ?? new ConfirmNewGame(); static ConfirmNewGame _instance = null;
        public ConfirmNewGame() {
            _instance = this;
            InitializeComponent();
            // Setting DialogResult throws unless the window was opened with ShowDialog.
            btnNewGame.Click += (S, E) => { this.DialogResult = true; };
            btnCancel.Click += (S, E) => { this.DialogResult = false; };
        }
        /// <summary>
        /// Clearing the field makes the next Instance build a fresh window, because a closed one
        /// cannot be reopened.
        /// </summary>
        protected override void OnClosed(EventArgs e) { _instance = null; base.OnClosed(e); }
    }
}
