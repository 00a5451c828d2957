/*
 * Prints the plug-in's menu entry and support info, then builds its property collection and
 * dialog. It assigns settings from the third argument on, in collection order, and prints each
 * setting with its label, value, range, default and remaining control values. Given input and
 * output paths, it copies the image into a Surface, renders it through Render and saves the
 * result. The token wraps the same PropertyCollection the arguments were written into, so those
 * are the values the effect renders with.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using Rotate_ZoomEffect;

// Plays Paint.NET's part: lists the effect, builds its dialog, takes the settings and renders a PNG.
public static class Program
{
    public static int Main(string[] args)
    {
        // UTF-8 lets non-ASCII names print, and false keeps a byte-order mark out of the output.
        Console.OutputEncoding = new UTF8Encoding(false);
        // Invariant culture makes double.Parse expect a dot, so "1.5" means one and a half on any
        // machine, and numbers print the same way.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var effect = new Rotate_ZoomEffectPlugin();
        Console.WriteLine($"Effects > {effect.SubMenuName} > {effect.Name} (icon {effect.Image.Width}x{effect.Image.Height})");
        var support = (PluginSupportInfoAttribute)Attribute.GetCustomAttribute(effect.GetType(), typeof(PluginSupportInfoAttribute));
        var info = (IPluginSupportInfo)Activator.CreateInstance(support.PluginSupportInfoProvider);
        Console.WriteLine($"{info.DisplayName} {info.Version}, {info.Author}, {info.Copyright}, {info.WebsiteUri}");

        PropertyCollection props = effect.CreatePropertyCollection();
        ControlInfo ui = effect.CreateConfigUI(props);
        Console.WriteLine("Window: " + effect.CreateConfigUIWindowProperties()[ControlInfoPropertyNames.WindowTitle].Value);
        Property[] settings = props.ToArray();
        // Argument i + 2 sets setting i, stopping at whichever runs out first: "a.png b.png 2 90"
        // sets scale 2 and angle 90 and keeps the other defaults, and args[6] is left for the
        // selection.
        for (int i = 0; i < settings.Length && i + 2 < args.Length; i++)
        {
            string arg = args[i + 2];
            try
            {
                // A list choice takes the enum's numeric value and is accepted only if it is among
                // ValueChoices; any other setting must parse as a double within the property's
                // range, or the setter throws.
                settings[i].Value = settings[i] is StaticListChoiceProperty
                    ? Enum.ToObject(settings[i].DefaultValue.GetType(), int.Parse(arg))
                    : (object)double.Parse(arg);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException)
            {
                Console.WriteLine($"{Label(ui, settings[i])}: {arg} is refused");
                return 1;
            }
        }
        foreach (Property p in settings)
        {
            PropertyControlInfo control = ui.FindControlForPropertyName(p.Name);
            // Every property is taken to be either a slider or a list; a list prints each choice
            // as its index followed by its display name.
            string range = p is DoubleProperty number ? $"[{number.MinValue}, {number.MaxValue}]"
                : string.Join(", ", ((StaticListChoiceProperty)p).ValueChoices.Select((v, n) => $"{n} {control.ValueDisplayNames[v]}"));
            Console.WriteLine($"  {Label(ui, p)}: {Shown(control, p.Value)} in {range}, default {Shown(control, p.DefaultValue)}"
                + string.Concat(control.ControlValues.Where(c => c.Key != ControlInfoPropertyNames.DisplayName).Select(c => $"; {c.Key} {c.Value}")));
        }
        // This is checked after printing, so running with no arguments still lists the dialog.
        if (args.Length < 2)
        {
            Console.WriteLine("usage: Rotate_ZoomExample.exe [INPUT.png OUTPUT.png [scale [angle [resampling [sharpness [x,y,w,h]]]]]]");
            return 0;
        }

        Surface src;
        try
        {
            using (var image = new Bitmap(args[0]))
            {
                src = new Surface(image.Width, image.Height);
                for (int y = 0; y < image.Height; y++)
                    for (int x = 0; x < image.Width; x++)
                    {
                        Color c = image.GetPixel(x, y);
                        src[x, y] = new ColorBgra { B = c.B, G = c.G, R = c.R, A = c.A };
                    }
            }
        }
        catch (Exception e)
        {
            Console.WriteLine($"{args[0]} can't be read: {e.Message}");
            return 1;
        }
        Rectangle? selection = null;
        if (args.Length > 6)
        {
            // The x,y,w,h rectangle is clipped to the image: "-2,-2,6,6" on an 8 by 8 image
            // becomes (0, 0, 4, 4).
            int[] r = args[6].Split(',').Select(int.Parse).ToArray();
            selection = Rectangle.Intersect(src.Bounds, new Rectangle(r[0], r[1], r[2], r[3]));
        }
        Surface dst = Render(effect, props, src, selection, new ColorBgra { A = 255 });
        using (var image = new Bitmap(src.Bounds.Width, src.Bounds.Height, PixelFormat.Format32bppArgb))
        {
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    image.SetPixel(x, y, Color.FromArgb(dst[x, y].A, dst[x, y].R, dst[x, y].G, dst[x, y].B));
            image.Save(args[1], ImageFormat.Png);
        }
        Console.WriteLine($"{src.Bounds.Width}x{src.Bounds.Height}, selection {selection ?? src.Bounds}: written {args[1]}");
        return 0;
    }

    static string Shown(PropertyControlInfo control, object value)
        => control.ValueDisplayNames.TryGetValue(value, out string name) ? name : value.ToString();

    /// <summary>
    /// Every property needs a DisplayName control value; a missing one throws KeyNotFoundException.
    /// </summary>
    static object Label(ControlInfo ui, Property p)
        => ui.FindControlForPropertyName(p.Name).ControlValues[ControlInfoPropertyNames.DisplayName];

    // As Paint.NET renders: on a copy of the source, the selection in bands of 16 rows, one Render call a band.
    public static Surface Render(Rotate_ZoomEffectPlugin effect, PropertyCollection props, Surface src, Rectangle? selection, ColorBgra primaryColor)
    {
        Rectangle bounds = selection ?? src.Bounds;
        var dst = new Surface(src.Bounds.Width, src.Bounds.Height);
        // The source is copied first, so pixels outside the selection keep their values, since
        // only the bands are rendered.
        for (int y = 0; y < src.Bounds.Height; y++)
            for (int x = 0; x < src.Bounds.Width; x++)
                dst[x, y] = src[x, y];
        // Without a selection the region is null, and GetSelection then returns the rectangle the
        // effect passes in.
        effect.EnvironmentParameters = new EffectEnvironmentParameters(primaryColor, selection.HasValue ? new PdnRegion(bounds) : null);
        effect.SetRenderInfo(new PropertyBasedEffectConfigToken(props), new RenderArgs(dst), new RenderArgs(src));
        // Rows are split into bands of 16 and the last band is clipped: a height of 40 gives (40 +
        // 15) / 16 = 3 bands of 16, 16 and 8 rows, and an empty selection gives none.
        Rectangle[] bands = Enumerable.Range(0, (bounds.Height + 15) / 16)
            .Select(n => Rectangle.Intersect(bounds, new Rectangle(bounds.X, bounds.Y + 16 * n, bounds.Width, 16))).ToArray();
        for (int i = 0; i < bands.Length; i++)
            effect.Render(bands, i, 1);
        return dst;
    }
}
