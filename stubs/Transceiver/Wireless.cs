// Stand-in for the wireless buzzer remotes' receiver and its driver (a device, not rebuilt here).
// No receiver is ever found: lights and commands go nowhere, and the program's own keys and
// panels ring players in through FakeBuzzIn, which raises ButtonPressed as a remote would.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Transceiver {
    [Flags]
    public enum Button {
        None = 0,
        A = 1,
        B = 2,
        C = 4,
        D = 8,
        J = 16,
        Incorrect = 32
    }

    public enum LEDState {
        OFF,
        Red,
        Green,
        Blue,
        Yellow,
        White
    }

    public class RemoteEventArgs : EventArgs {
        public RemoteEventArgs(int remote, Button button) {
            Remote = remote;
            Button = button;
        }

        /// <summary>
        /// The remote's number, from 1.
        /// </summary>
        public int Remote { get; }
        public Button Button { get; }
    }

    public static class Wireless {
        static readonly HashSet<int> _lockedRemotes = new HashSet<int>();

        public static event Action<RemoteEventArgs> ButtonPressed;
        public static event Action<RemoteEventArgs> LockedFeedback;

        public static bool Exists => false;
        public static bool IsR3 => false;
        public static bool IsOpen { get; private set; }
        public static bool UseWirelessComs { get; set; }
        public static bool AreRemotesLocked { get; set; }
        public static IReadOnlyCollection<int> LockedRemotes => _lockedRemotes;

        public static void Open() => IsOpen = true;

        public static void Close() => IsOpen = false;

        public static void Lock(int remote) => _lockedRemotes.Add(remote);

        public static void Unlock() => _lockedRemotes.Clear();

        public static bool IsLocked(int remote) => _lockedRemotes.Contains(remote);

        /// <summary>
        /// Sets the light of one remote, or of all with remote 0; there is no receiver to light.
        /// </summary>
        public static Task SetLED(LEDState state, int remote = 0) => Task.CompletedTask;

        /// <summary>
        /// Sends a command to the receiver's host program; there is none to send it to.
        /// </summary>
        public static Task CallCommand(string name, params string[] parameters) => Task.CompletedTask;

        public static void FakeBuzzIn(int remote, Button button) =>
            ButtonPressed?.Invoke(new RemoteEventArgs(remote, button));
    }
}
