// Stand-in for the Vlc.DotNet video player (a renderer, not rebuilt here): it shows nothing and
// plays nothing, but its State follows SetMedia, Play, Pause and Stop as the player's would.
using System;
using System.IO;
using System.Windows.Controls;
using Vlc.DotNet.Core;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Core.Interops.Signatures {
    public enum MediaStates {
        NothingSpecial,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped,
        Ended,
        Error
    }
}

namespace Vlc.DotNet.Core {
    public class VlcMediaPlayerTimeChangedEventArgs : EventArgs {
        public VlcMediaPlayerTimeChangedEventArgs(long newTime) {
            NewTime = newTime;
        }

        public long NewTime { get; }
    }

    public class VlcMediaPlayerMediaChangedEventArgs : EventArgs {
        public VlcMediaPlayerMediaChangedEventArgs(FileInfo newMedia) {
            NewMedia = newMedia;
        }

        public FileInfo NewMedia { get; }
    }
}

namespace Vlc.DotNet.Forms {
    public class VlcLibDirectoryNeededEventArgs : EventArgs {
        public DirectoryInfo VlcLibDirectory { get; set; }
    }

    public class AudioManagement {
        public bool IsMute { get; set; }
    }

    public class VlcControl {
        public event EventHandler<VlcLibDirectoryNeededEventArgs> VlcLibDirectoryNeeded;
        public event EventHandler<VlcMediaPlayerTimeChangedEventArgs> TimeChanged;
        public event EventHandler<VlcMediaPlayerMediaChangedEventArgs> MediaChanged;

        public DirectoryInfo VlcLibDirectory { get; private set; }
        public FileInfo Media { get; private set; }
        public MediaStates State { get; private set; }
        public AudioManagement Audio { get; } = new AudioManagement();

        /// <summary>
        /// Where play stands, as a share of the media's length.
        /// </summary>
        public float Position { get; set; }

        /// <summary>
        /// Asks where the player's libraries lie, as the player does once it is set up.
        /// </summary>
        public void EndInit() {
            var args = new VlcLibDirectoryNeededEventArgs();
            VlcLibDirectoryNeeded?.Invoke(this, args);
            VlcLibDirectory = args.VlcLibDirectory;
        }

        public void SetMedia(FileInfo media) {
            Media = media;
            Position = 0;
            State = MediaStates.Opening;
            MediaChanged?.Invoke(this, new VlcMediaPlayerMediaChangedEventArgs(media));
        }

        public void Play() {
            State = MediaStates.Playing;
            TimeChanged?.Invoke(this, new VlcMediaPlayerTimeChangedEventArgs(0));
        }

        public void Pause() => State = MediaStates.Paused;

        public void Stop() {
            State = MediaStates.Stopped;
            Position = 0;
        }
    }
}

namespace Vlc.DotNet.Wpf {
    /// <summary>
    /// The element that hosts the player in a WPF window.
    /// </summary>
    public class VlcControl : Grid {
        public Forms.VlcControl MediaPlayer { get; } = new Forms.VlcControl();
    }
}
