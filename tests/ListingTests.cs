using System;
using PaintDotNet;
using PaintDotNet.Effects;
using Rotate_ZoomEffect;
using Xunit;

public class ListingTests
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
}
