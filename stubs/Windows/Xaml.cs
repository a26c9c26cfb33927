// Stand-in for the UWP platform's XAML brushes, text elements and controls (Windows.UI.Xaml.*), with only what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Media
{
    public class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace Windows.UI.Xaml.Documents
{
    public abstract class Block
    {
    }

    public abstract class Inline
    {
    }

    public sealed class Paragraph : Block
    {
        public List<Inline> Inlines { get; } = new List<Inline>();
    }

    public sealed class Run : Inline
    {
        public string Text { get; set; }
        public FontWeight FontWeight { get; set; }
        public Brush Foreground { get; set; }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public sealed class RichTextBlock
    {
        public List<Block> Blocks { get; } = new List<Block>();
    }

    public sealed class MediaElement
    {
        private Stream _source;
        private string _contentType;

        public void SetSource(Stream stream, string contentType)
        {
            _source = stream;
            _contentType = contentType;
        }

        public void Play()
        {
            // Unlike the platform control this plays nothing; it only writes the content type and
            // byte count to the console, which the speech test reads.
            Console.WriteLine($"Playing {_contentType}, {_source.Length} bytes");
        }
    }
}
