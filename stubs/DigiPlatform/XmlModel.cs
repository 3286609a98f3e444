// Stand-in for the maker's DigiPlatform settings library (not shipped with this program):
// a model over an XML element, written from what this program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DigiPlatform {
    /// <summary>
    /// A model whose values live in an XML element. Root attributes hold plain values (bool, string,
    /// enums and doubles as text; int, long and TimeSpan as Base64 of their bytes); child elements
    /// hold child models, which edit their element in place.
    /// </summary>
    public abstract class XmlModel : INotifyPropertyChanged, IXmlSerializable {
        protected static readonly XDeclaration _XDocumentHeader = new XDeclaration("1.0", "utf-8", "yes");
        protected XDocument _source;
        FileInfo _sourceFile;

        /// <summary>
        /// Starts from a copy of <see cref="Default"/>.
        /// </summary>
        protected XmlModel() {
            Load();
        }

        /// <summary>
        /// Wraps an element of another model's document, so edits land in that document.
        /// </summary>
        protected XmlModel(XElement source) {
            _source = source.Document;
            Source = source;
            ReadSource?.Invoke();
        }

        protected XmlModel(FileInfo sourceFile) {
            SourceFile = sourceFile;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Changed;

        /// <summary>
        /// The template of a new source; it is copied, never changed.
        /// </summary>
        protected abstract XDocument Default { get; }
        public virtual Action ReadSource => null;
        public virtual Action WriteSource => null;
        public XElement Source { get; private set; }

        /// <summary>
        /// Setting it loads that file, or a copy of <see cref="Default"/> where it does not exist.
        /// </summary>
        public FileInfo SourceFile {
            get => _sourceFile;
            set {
                _sourceFile = value;
                Load();
            }
        }

        public void Load() {
            _source = _sourceFile != null && File.Exists(_sourceFile.FullName) ?
                XDocument.Load(_sourceFile.FullName) :
                new XDocument(Default);
            Source = _source.Root;
            ReadSource?.Invoke();
            OnPropertyChanged(string.Empty);
        }

        public void Save() {
            WriteSource?.Invoke();
            if (_sourceFile != null) {
                _sourceFile.Directory.Create();
                _source.Save(_sourceFile.FullName);
                _sourceFile.Refresh();
            }
        }

        /// <summary>
        /// Raises <see cref="Changed"/> for a change in a child model.
        /// </summary>
        protected void _changed(object sender, EventArgs e) => Changed?.Invoke(this, e);

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null) {
            if (!EqualityComparer<T>.Default.Equals(field, value)) {
                field = value;
                OnPropertyChanged(propertyName);
            }
        }

        protected T GetFromRootAttribute<T>([CallerMemberName] string name = null) =>
            (T) _Parse(typeof(T), Source.Attribute(name)?.Value);

        protected void SetToRootAttribute<T>(T value, [CallerMemberName] string name = null) {
            Source.SetAttributeValue(name, _Format(value));
            OnPropertyChanged(name);
        }

        protected T GetModelFromElement<T>(string name) where T : XmlModel {
            var model = (T) Activator.CreateInstance(typeof(T), Source.Element(name));
            model.Changed += _changed;
            return model;
        }

        /// <summary>
        /// A model that already edits its element in place needs no copy.
        /// </summary>
        protected void SetModelToElement(XmlModel model, string name) {
            model.WriteSource?.Invoke();
            var element = Source.Element(name);
            if (element != model.Source) {
                var copy = new XElement(model.Source) { Name = name };
                if (element == null) {
                    Source.Add(copy);
                }
                else {
                    element.ReplaceWith(copy);
                }
            }
        }

        protected IEnumerable<T> GetModelCollectionFromElement<T>(string name) where T : XmlModel =>
            Source.Element(name).Elements().Select(e => (T) Activator.CreateInstance(typeof(T), e));

        protected void SetModelCollectionToElement<T>(IEnumerable<T> models, string name) where T : XmlModel {
            foreach (var model in models) {
                model.WriteSource?.Invoke();
            }
            Source.Element(name).ReplaceNodes(models.Select(m => m.Source).ToList());
        }

        public XmlSchema GetSchema() => null;

        public void ReadXml(XmlReader reader) {
            _source = new XDocument(XElement.Load(reader));
            Source = _source.Root;
            ReadSource?.Invoke();
            OnPropertyChanged(string.Empty);
        }

        public void WriteXml(XmlWriter writer) {
            WriteSource?.Invoke();
            foreach (var attribute in Source.Attributes()) {
                writer.WriteAttributeString(attribute.Name.LocalName, attribute.Value);
            }
            foreach (var node in Source.Nodes()) {
                node.WriteTo(writer);
            }
        }

        static object _Parse(Type type, string text) {
            if (type == typeof(string)) {
                return text;
            }
            if (type == typeof(bool)) {
                return bool.Parse(text);
            }
            if (type.IsEnum) {
                return Enum.Parse(type, text);
            }
            if (type == typeof(double)) {
                return double.Parse(text, CultureInfo.InvariantCulture);
            }
            var bytes = Convert.FromBase64String(text);
            if (type == typeof(int)) {
                return BitConverter.ToInt32(bytes, 0);
            }
            if (type == typeof(long)) {
                return BitConverter.ToInt64(bytes, 0);
            }
            if (type == typeof(TimeSpan)) {
                return TimeSpan.FromTicks(BitConverter.ToInt64(bytes, 0));
            }
            throw new NotSupportedException($"{type.Name} is not stored in a root attribute.");
        }

        static string _Format(object value) {
            switch (value) {
                case int i: return i.ToBase64String();
                case long l: return l.ToBase64String();
                case TimeSpan t: return t.Ticks.ToBase64String();
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                default: return value?.ToString();
            }
        }
    }

    /// <summary>
    /// Settings kept in a file of their own in <see cref="DigiApp.MyDocumentsDirectory"/>.
    /// </summary>
    public abstract class SettingsBase : XmlModel {
        protected SettingsBase() : base() {
            SourceFile = new FileInfo(Path.Combine(DigiApp.MyDocumentsDirectory.FullName, SettingsFileName + ".xml"));
        }

        protected SettingsBase(XElement source) : base(source) { }

        protected abstract string SettingsFileName { get; }
    }

    public static class Base64Conversions {
        public static string ToBase64String(this int value) => Convert.ToBase64String(BitConverter.GetBytes(value));
        public static string ToBase64String(this long value) => Convert.ToBase64String(BitConverter.GetBytes(value));
    }
}
