// Stand-in for the maker's FentetorPlatform application base (not shipped with this program).
// It runs the WPF application; it grants no licence (see DigiApp.Status).
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using DigiPlatform;
using TriviaEngine;

namespace FentetorPlatform {
    public class FentetorApp : Application, INotifyPropertyChanged {
        /// <summary>
        /// Until <see cref="Run"/>, closing a window (such as a loading note) doesn't end the application.
        /// </summary>
        public FentetorApp() {
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public new static FentetorApp Current => Application.Current as FentetorApp;
        public static Uri AppWindowUri { get; set; }
        public static FileInfo DeregistrationFile { get; set; }
        public static bool IsBundle { get; set; }
        public static bool IsFree { get; set; }
        public static string PurchaseUrl { get; set; }
        public static bool SupportsDeregistration { get; set; }
        protected static int _trialCount;
        public static InvokableCommand ShowHelpAbout { get; } = new InvokableCommand(_ShowHelpAbout);

        /// <summary>
        /// Runs the action on the application's dispatcher, from any thread.
        /// </summary>
        public Task Invoke(Action action) => Dispatcher.InvokeAsync(action).Task;
        public Task Invoke<T>(Action<T> action, T argument) => Dispatcher.InvokeAsync(() => action(argument)).Task;

        public void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null) =>
            SetValue(ref field, value, null, propertyName);

        /// <summary>
        /// Stores a changed value, runs <paramref name="changed"/> and tells the bindings.
        /// </summary>
        public void SetValue<T>(ref T field, T value, Action changed, [CallerMemberName] string propertyName = null) {
            if (!Equals(field, value)) {
                field = value;
                changed?.Invoke();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Shows the window at <see cref="AppWindowUri"/> as the main window and runs until it closes.
        /// </summary>
        public new Task<int> Run() {
            StartupUri = AppWindowUri;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            return Task.FromResult(base.Run());
        }

        public static void ManageCrash(Exception e) {
            Exceptions.LogCrash(e);
            Dialogues.Error($"The program stopped on an error:{Environment.NewLine}{e.Message}", "Crash");
        }

        static void _ShowHelpAbout() {
            var name = (Assembly.GetEntryAssembly() ?? typeof(FentetorApp).Assembly).GetName();
            var purchase = DigiApp.Status == Status.Activated ? string.Empty : $"{Environment.NewLine}Purchase : {PurchaseUrl}";
            Dialogues.Message($"{name.Name}{Environment.NewLine}Version {name.Version}{Environment.NewLine}Licence : {DigiApp.Status}{purchase}", $"About {name.Name}");
        }
    }
}
