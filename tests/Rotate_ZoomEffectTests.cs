/*
 * Checks the plug-in against the stubbed host: its menu entry and support info, the dialog built
 * from its property collection, and its output through Program.Render, which copies the source and
 * renders it band by band. Rendering tests build small surfaces whose pixels differ from one
 * another, set the four properties by name and compare single pixels or whole images.
 */
using System.Drawing;
using System.Linq;
using System;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet;
using Rotate_ZoomEffect;
using Xunit;
using Names = Rotate_ZoomEffect.Rotate_ZoomEffectPlugin.PropertyNames;

public class Rotate_ZoomEffectTests
{
    [Fact]
    public void EffectIsListedUnderDistortWithItsInfo()
    {
        var effect = new Rotate_ZoomEffectPlugin();
        Assert.Equal("Rotate/Zoom+ (Поворот и масштаб+)", effect.Name);
        Assert.Equal(SubmenuNames.Distort, effect.SubMenuName);
        Assert.Equal(EffectFlags.Configurable, effect.EffectFlags);
        Assert.Equal(16, effect.Image.Width);

        var attribute = (PluginSupportInfoAttribute)Attribute.GetCustomAttribute(typeof(Rotate_ZoomEffectPlugin), typeof(PluginSupportInfoAttribute));
        Assert.Equal("Rotate_Zoom+", attribute.DisplayName);
        var info = (IPluginSupportInfo)Activator.CreateInstance(attribute.PluginSupportInfoProvider);
        Assert.Equal("Ivan Sample", info.Author);
        Assert.Equal("Copyright © Ivan Sample", info.Copyright);
        Assert.Equal("Rotate_Zoom+", info.DisplayName);
        Assert.Equal(new Version(1, 0, 0, 0), info.Version);
        Assert.Equal(new Uri("http://plugins.example/"), info.WebsiteUri);
    }

    [Fact]
    public void DialogHasTitleLabelsRangesDefaultsAndChoices()
    {
        var effect = new Rotate_ZoomEffectPlugin();
        PropertyCollection props = effect.CreatePropertyCollection();
        ControlInfo ui = effect.CreateConfigUI(props);
        Assert.Equal("Rotate/Zoom+ (Поворот и масштаб+)", effect.CreateConfigUIWindowProperties()[ControlInfoPropertyNames.WindowTitle].Value);

        Assert.Equal(new[] { "Масштаб", "Угол поворота", "Дискретизация", "Мягкий  <------  Бикубический  ------>  Резкий" },
            props.Select(p => ui.FindControlForPropertyName(p.Name).ControlValues[ControlInfoPropertyNames.DisplayName]));
        // Only the three sliders, scale, angle and sharpness, are listed here, each as default,
        // minimum and maximum; the resampling list is checked below.
        Assert.Equal(new[] { "1 0 16", "0 -180 180", "0 0 2" },
            props.OfType<DoubleProperty>().Select(p => $"{p.DefaultValue} {p.MinValue} {p.MaxValue}"));

        var resampling = (StaticListChoiceProperty)props[Names.Amount3];
        Assert.Equal(Rotate_ZoomEffectPlugin.Amount3Options.Amount3Option1, resampling.DefaultValue);
        PropertyControlInfo control = ui.FindControlForPropertyName(resampling.Name);
        // Display names follow ValueChoices order, so index 0 is bicubic, 1 bilinear and 2 nearest
        // neighbour, the indices the Render helper and the theories pass.
        Assert.Equal(new[] { "Бикубическая", "Билинейная", "Ближайший соседний" }, resampling.ValueChoices.Select(v => control.ValueDisplayNames[v]));
    }

    /// <summary>
    /// The first rendering test expects pixels the transformed image no longer covers to carry this
    /// colour with alpha 0.
    /// </summary>
    static readonly ColorBgra Primary = new ColorBgra { B = 10, G = 20, R = 30, A = 255 };

    // Each pixel of its own colour and alpha.
    static Surface Image(int width, int height)
    {
        var surface = new Surface(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                surface[x, y] = new ColorBgra { B = 7, G = (byte)(16 * y), R = (byte)(16 * x), A = (byte)(255 - x - y) };
        return surface;
    }

    /// <summary>
    /// Properties are set on a fresh plug-in's collection before Program.Render wraps it in a
    /// token; resampling is an index into ValueChoices, not an enum value.
    /// </summary>
    static Surface Render(Surface src, double scale, double angle, int resampling, double sharpness, Rectangle? selection = null)
    {
        var effect = new Rotate_ZoomEffectPlugin();
        PropertyCollection props = effect.CreatePropertyCollection();
        props[Names.Amount1].Value = scale;
        props[Names.Amount2].Value = angle;
        props[Names.Amount3].Value = ((StaticListChoiceProperty)props[Names.Amount3]).ValueChoices[resampling];
        props[Names.Amount4].Value = sharpness;
        return Program.Render(effect, props, src, selection, Primary);
    }

    [Fact]
    public void RotatesAndZoomsAboutTheCentreLeavingUncoveredPixelsTransparent()
    {
        Surface src = Image(16, 8);
        Surface dst = Render(src, 1.5, 30, 0, 0.75);
        // The centre of a 16 by 8 image, (8, 4), maps to itself under rotation and zoom about the
        // centre, so it keeps its source pixel.
        Assert.Equal(src[8, 4], dst[8, 4]);
        Assert.Equal(new ColorBgra { B = 10, G = 20, R = 30, A = 0 }, dst[0, 0]);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void ScaleOneAngleZeroLeavesTheImageUnchanged(int resampling)
    {
        // Scale 1 and angle 0 must copy every pixel, alpha included, whichever resampling method
        // is chosen.
        Surface src = Image(8, 8);
        Surface dst = Render(src, 1, 0, resampling, 0.75);
        for (int y = 0; y < 8; y++)
            for (int x = 0; x < 8; x++)
                Assert.Equal(src[x, y], dst[x, y]);
    }

    [Fact]
    public void QuarterTurnRotatesTheSelectionAboutItsCentreOnly()
    {
        Surface src = Image(8, 8);
        // This uses nearest neighbour with sharpness 0 over a 4 by 4 selection; for example,
        // dst[5, 2] must equal src[6, 5], and everything outside the selection stays as copied.
        Surface dst = Render(src, 1, 90, 2, 0, new Rectangle(2, 2, 4, 4));
        // The selection's centre is (4, 4): the pixel at (x, y) comes from (8 - y, x).
        for (int y = 0; y < 8; y++)
            for (int x = 0; x < 8; x++)
                Assert.Equal(x >= 2 && x < 6 && y >= 2 && y < 6 ? src[8 - y, x] : src[x, y], dst[x, y]);
    }

    /// <summary>
    /// Bilinear gives 100, the mean of 0 and 200; nearest neighbour gives 0, taking pixel 4;
    /// bicubic gives 100 at sharpness 0 and 118 at 0.75.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 100)]
    [InlineData(2, 0, 0)]
    [InlineData(0, 0, 100)]
    [InlineData(0, 0.75, 118)]
    public void DoubleSizeBlendsNeighboursByTheChosenResampling(int resampling, double sharpness, int red)
    {
        var src = new Surface(8, 1);
        // Every pixel is opaque black except red 200 at x = 5, so the red read at x = 5 shows how
        // much of that pixel the resampling mixes in.
        for (int x = 0; x < 8; x++)
            src[x, 0] = new ColorBgra { R = (byte)(x == 5 ? 200 : 0), A = 255 };
        // At 2x about x = 4, the pixel at x = 5 comes from x = 4.5, between the dark pixel 4 and the bright pixel 5.
        Assert.Equal(red, Render(src, 2, 0, resampling, sharpness)[5, 0].R);
    }
}
