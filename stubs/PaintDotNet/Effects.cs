// A plain stand-in for Paint.NET's plug-in API (PaintDotNet.Effects), from what the plug-in and the example call.
using System;
using System.Drawing;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    [Flags]
    public enum EffectFlags
    {
        Configurable = 1
    }

    public static class SubmenuNames
    {
        public const string Distort = "Distort";
    }

    public class PropertyBasedEffectConfigToken
    {
        private readonly PropertyCollection properties;

        public PropertyBasedEffectConfigToken(PropertyCollection properties) => this.properties = properties;

        public T GetProperty<T>(object propertyName) where T : Property => (T)properties[propertyName];
    }

    public class EffectEnvironmentParameters
    {
        private readonly PdnRegion selection;

        // selection: null where nothing is selected.
        public EffectEnvironmentParameters(ColorBgra primaryColor, PdnRegion selection)
        {
            PrimaryColor = primaryColor;
            this.selection = selection;
        }

        public ColorBgra PrimaryColor { get; }

        public PdnRegion GetSelection(Rectangle boundingRect) => selection ?? new PdnRegion(boundingRect);
    }

    public abstract class PropertyBasedEffect
    {
        protected PropertyBasedEffect(string name, Image image, string subMenuName, EffectFlags flags)
        {
            Name = name;
            Image = image;
            SubMenuName = subMenuName;
            EffectFlags = flags;
        }

        public string Name { get; }
        public Image Image { get; }
        public string SubMenuName { get; }
        public EffectFlags EffectFlags { get; }
        public EffectEnvironmentParameters EnvironmentParameters { get; set; }
        protected RenderArgs SrcArgs { get; private set; }
        protected RenderArgs DstArgs { get; private set; }

        // What the host calls.
        public PropertyCollection CreatePropertyCollection() => OnCreatePropertyCollection();

        public ControlInfo CreateConfigUI(PropertyCollection props) => OnCreateConfigUI(props);

        public PropertyCollection CreateConfigUIWindowProperties()
        {
            PropertyCollection props = new PropertyCollection(new[] { new Property(ControlInfoPropertyNames.WindowTitle, Name) });
            OnCustomizeConfigUIWindowProperties(props);
            return props;
        }

        public void SetRenderInfo(PropertyBasedEffectConfigToken token, RenderArgs dstArgs, RenderArgs srcArgs)
            => OnSetRenderInfo(token, dstArgs, srcArgs);

        public void Render(Rectangle[] rois, int startIndex, int length) => OnRender(rois, startIndex, length);

        // What the effect overrides.
        protected abstract PropertyCollection OnCreatePropertyCollection();

        protected virtual ControlInfo OnCreateConfigUI(PropertyCollection props) => CreateDefaultConfigUI(props);

        protected static ControlInfo CreateDefaultConfigUI(PropertyCollection props) => new ControlInfo(props);

        protected virtual void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
        }

        /// <summary>
        /// Only this base method stores the args here, so an override that skips the base call
        /// leaves SrcArgs and DstArgs null; in Paint.NET, SetRenderInfo stores them before calling
        /// OnSetRenderInfo.
        /// </summary>
        protected virtual void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            DstArgs = dstArgs;
            SrcArgs = srcArgs;
        }

        protected abstract void OnRender(Rectangle[] rois, int startIndex, int length);
    }
}
