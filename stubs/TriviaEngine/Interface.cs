// Stand-in for the maker's TriviaEngine interface models (not shipped with this program).
// A brush is kept as the XAML text of the brush.
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;
using DigiPlatform;

namespace TriviaEngine.Models {
    public class BrushModel : XmlModel {
        static readonly XDocument _default = new XDocument(NewElement("Brush", Brushes.Transparent));

        public BrushModel(XElement source) : base(source) { }

        protected override XDocument Default => _default;

        public Brush Brush {
            get => (Brush) XamlReader.Parse(Source.Value);
            set {
                Source.Value = XamlWriter.Save(value);
                OnPropertyChanged();
            }
        }

        public static XElement NewElement(string name, Brush brush) => new XElement(name, XamlWriter.Save(brush));
    }

    public class BorderModel : BrushModel {
        static readonly XDocument _default = new XDocument(NewElement());

        public BorderModel(XElement source) : base(source) { }

        protected override XDocument Default => _default;

        public double Thickness {
            get => GetFromRootAttribute<double>();
            set => SetToRootAttribute(value);
        }

        public double CornerRadius {
            get => GetFromRootAttribute<double>();
            set => SetToRootAttribute(value);
        }

        public static XElement NewElement() {
            var element = NewElement("Border", Brushes.Black);
            element.Add(new XAttribute(nameof(Thickness), "2"), new XAttribute(nameof(CornerRadius), "8"));
            return element;
        }
    }

    public class TextModel : BrushModel {
        static readonly XDocument _default = new XDocument(NewElement("Text"));

        public TextModel(XElement source) : base(source) { }

        protected override XDocument Default => _default;

        public string FontFamily {
            get => GetFromRootAttribute<string>();
            set => SetToRootAttribute(value);
        }

        public double FontSize {
            get => GetFromRootAttribute<double>();
            set => SetToRootAttribute(value);
        }

        public static XElement NewElement(string name) {
            var element = NewElement(name, Brushes.DarkSlateBlue);
            element.Add(new XAttribute(nameof(FontFamily), "Segoe UI"), new XAttribute(nameof(FontSize), "24"));
            return element;
        }
    }
}
