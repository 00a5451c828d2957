// A plain stand-in for Paint.NET's plug-in API (PaintDotNet), from what the plug-in and the example call.
using System;
using System.Drawing;

namespace PaintDotNet
{
    public interface IPluginSupportInfo
    {
        string Author { get; }
        string Copyright { get; }
        string DisplayName { get; }
        Version Version { get; }
        Uri WebsiteUri { get; }
    }

    public sealed class PluginSupportInfoAttribute : Attribute
    {
        public PluginSupportInfoAttribute(Type pluginSupportInfoProvider) => PluginSupportInfoProvider = pluginSupportInfoProvider;

        public Type PluginSupportInfoProvider { get; }
        public string DisplayName { get; set; }
    }

    public struct ColorBgra
    {
        public byte B, G, R, A;
    }

    /// <summary>
    /// Pixels sit in a managed array with no Dispose here, whereas Paint.NET's Surface is
    /// IDisposable and keeps its pixels in unmanaged memory.
    /// </summary>
    public class Surface
    {
        private readonly ColorBgra[,] pixels;

        public Surface(int width, int height) => pixels = new ColorBgra[height, width];

        public Rectangle Bounds => new Rectangle(0, 0, pixels.GetLength(1), pixels.GetLength(0));

        public ColorBgra this[int x, int y]
        {
            get { return pixels[y, x]; }
            set { pixels[y, x] = value; }
        }
    }

    // A selection of one rectangle.
    public class PdnRegion
    {
        private readonly Rectangle bounds;

        public PdnRegion(Rectangle bounds) => this.bounds = bounds;

        public Rectangle GetBoundsInt() => bounds;
    }

    public class RenderArgs
    {
        public RenderArgs(Surface surface) => Surface = surface;

        public Surface Surface { get; }
    }
}
