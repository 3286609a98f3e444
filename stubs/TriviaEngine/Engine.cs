// Stand-in for the maker's TriviaEngine game library (not shipped with this program):
// commands, dialogues and helpers, written from what this program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DigiPlatform;

namespace TriviaEngine {
    public static class Extensions {
        public static bool IsInDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public static bool IsTrue(this object value) => value is bool b && b;

        /// <summary>
        /// Replaces each character that a file name can't hold with an underscore.
        /// </summary>
        public static string ToFileSafeString(this string value) =>
            string.Concat(value.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));

        public static IEnumerable<CommandBinding> GetCommandBindings(this IEnumerable<InvokableCommand> commands) =>
            commands.Select(c => c.CommandBinding);

        public static IEnumerable<InputBinding> GetInputBindings(this IEnumerable<InvokableCommand> commands) =>
            commands.SelectMany(c => c.InputBindings);
    }

    /// <summary>
    /// A routed command that runs its own action, asking <see cref="CanRun"/> whether it may.
    /// </summary>
    public class InvokableCommand : RoutedCommand {
        readonly Action<object> _action;
        readonly List<InputBinding> _inputBindings = new List<InputBinding>();

        public InvokableCommand(Action action) : this(_ => action()) { }

        public InvokableCommand(Action<object> action) {
            _action = action;
        }

        public event CanExecuteRoutedEventHandler CanRun;

        public IEnumerable<InputBinding> InputBindings => _inputBindings;

        public CommandBinding CommandBinding => new CommandBinding(
            this,
            (S, E) => _action(E.Parameter),
            (S, E) => {
                if (CanRun == null) {
                    E.CanExecute = true;
                }
                else {
                    CanRun(S, E);
                }
            }
        );

        public void AddKeyBinding(Key key) => AddKeyBinding(key, null);

        /// <summary>
        /// Built from Key, since a KeyGesture refuses a letter or digit without modifiers. A key
        /// past OemClear (DeadCharProcessed) can't be held by the gesture that Key builds, so it
        /// is left out.
        /// </summary>
        public void AddKeyBinding(Key key, object parameter) {
            if (key >= Key.None && key <= Key.OemClear) {
                _inputBindings.Add(new KeyBinding { Command = this, Key = key, CommandParameter = parameter });
            }
        }
    }

    public static class Dialogues {
        public static bool ConfirmYesNo(string message, string title) =>
            MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;

        public static void ConfirmAction(string message, string title, Action action) {
            if (ConfirmYesNo(message, title)) {
                action();
            }
        }

        public static void Error(string message, string title) =>
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);

        public static void Message(string message, string title) =>
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
    }

    public static class Exceptions {
        public static void LogCrash(Exception e) =>
            File.AppendAllText(
                Path.Combine(DigiApp.MyDocumentsDirectory.FullName, "Crash.log"),
                $"{DateTime.Now:u}{Environment.NewLine}{e}{Environment.NewLine}{Environment.NewLine}"
            );
    }
}
