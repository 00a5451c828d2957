/*
 * Rotates and scales the current selection about the centre of its bounding box, sampling the
 * source with a chosen bicubic, bilinear or nearest-neighbour filter. Paint.NET builds the dialog
 * from the property collection and control settings, then OnSetRenderInfo copies the four property
 * values into fields before OnRender runs, and OnRender hands each rectangle to Render, which
 * reads those fields. Render maps each destination pixel to a source position by rotating its
 * offset from the centre and dividing it by the scale, then samples there; positions off the
 * surface get the primary colour at zero alpha.
 */
using System.Reflection;
using System;
using System.Drawing;
using System.Collections.Generic;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace Rotate_ZoomEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Rotate_Zoom+")]
    public class Rotate_ZoomEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get { return "Rotate/Zoom+ (Поворот и масштаб+)"; }
        }

        public static Image StaticIcon
        {
            get { return new Bitmap(typeof(Rotate_ZoomEffectPlugin), "rotatezoom+.png"); }
        }

        /// <summary>
        /// Amount1 to Amount4 hold scale, rotation angle, resampling mode and sharpness, in that
        /// order, as OnSetRenderInfo reads them.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4
        }
        
        /// <summary>
        /// Option1, Option2 and Option3 are shown as bicubic, bilinear and nearest neighbour, and
        /// Render picks its filter by the same mapping.
        /// </summary>
        public enum Amount3Options
        {
			Amount3Option1,
			Amount3Option2,
			Amount3Option3
        }
        
        private double Scale = 1.0; // [0,16] Масштаб
        private double Rotation; // [-180,180] Угол поворота
        private Amount3Options Resampling; // [0,2] Дискретизация
        /// <summary>
        /// Initial values only apply until OnSetRenderInfo overwrites them; the Amount4 property
        /// itself defaults to 0, not 0.75.
        /// </summary>
        private double Sharpness = 0.75; // [0,2] Резкость

        public Rotate_ZoomEffectPlugin()
            : base(Rotate_ZoomEffectPlugin.StaticName, Rotate_ZoomEffectPlugin.StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }
        
        protected override PropertyCollection OnCreatePropertyCollection()
        {
			List<Property> props = new List<Property>();
			// Arguments are default, minimum and maximum: scale defaults to 1 within 0..16, and
			// rotation below is in degrees within -180..180.
			props.Add(new DoubleProperty(PropertyNames.Amount1, 1, 0, 16));
			props.Add(new DoubleProperty(PropertyNames.Amount2, 0, -180, 180));
			props.Add(StaticListChoiceProperty.CreateForEnum(PropertyNames.Amount3, Amount3Options.Amount3Option1, false));
			props.Add(new DoubleProperty(PropertyNames.Amount4, 0, 0, 2));
			return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
			ControlInfo configUI = CreateDefaultConfigUI(props);
			// Captions are Russian: scale, rotation angle, resampling, and for Amount4 a slider
			// running from soft through bicubic to sharp.
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Масштаб");			
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.25);			
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Угол поворота");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Дискретизация");
			PropertyControlInfo Amount3Control = configUI.FindControlForPropertyName(PropertyNames.Amount3);
			Amount3Control.SetValueDisplayName(Amount3Options.Amount3Option1, "Бикубическая");
			Amount3Control.SetValueDisplayName(Amount3Options.Amount3Option2, "Билинейная");
			Amount3Control.SetValueDisplayName(Amount3Options.Amount3Option3, "Ближайший соседний");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Мягкий  <------  Бикубический  ------>  Резкий");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			return configUI;
        }
        
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Scale = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
            Rotation = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
            // The stored choice is cast back to Amount3Options so Render can select its filter.
            Resampling = (Amount3Options)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount3).Value;
            Sharpness = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Rotate/Zoom+ (Поворот и масштаб+)";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;

            // Only rectangles startIndex through startIndex+length-1 belong to this call; other
            // calls cover the rest of rois.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }
        
        void Render(Surface dst, Surface src, Rectangle rect)
        {
			double centervalx;
			double centervaly;
			// The centre comes from the selection's integer bounds with integer halving: Left 0
			// and Right 101 give 101/2 = 50, so centervalx is 50, not 50.5.
			Rectangle b = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			centervalx = ((b.Right - b.Left) / 2) + b.Left;
            centervaly = ((b.Bottom - b.Top) / 2) + b.Top;
            
            double angle = Math.PI * Rotation / 180;
			
            // Coefficients of the cubic convolution kernel with a = -Sharpness: (a+2)t³ - (a+3)t²
            // + 1 for t ≤ 1, and a t³ - 5a t² + 8a t - 4a beyond. Sharpness 0.75 gives a = -0.75,
            // Ca 1.25, Cb 2.25, Cc -3.75, Cd -6, Ce -3; Sharpness 0 zeroes the outer piece.
            double Aeffect = -Sharpness;
            double xb = 0, yb = 0; 
            double Ca = Aeffect + 2;
            double Cb = Aeffect + 3;
            double Cc = 5 * Aeffect;
            double Cd = 8 * Aeffect;
            double Ce = 4 * Aeffect;
            
            double R, G, B, A;
            double APart1, APart2, APart, RPart1, RPart2, RPart, GPart1, GPart2, GPart, BPart1, BPart2, BPart;
            
			int sx, sy, assx, assy, Maxx, Maxy, px, py, dx, dy, cx, cy;
			double fx, ffx, fy, ffy, rx, ry;
			double rrx, rry;
            double dxx, dyy;
			double GH, GV, delx, dely;
			
			// Right and Bottom are exclusive and also bound the source coordinates below.
			Maxx = dst.Bounds.Right;
            Maxy = dst.Bounds.Bottom;
            
			ColorBgra background = EnvironmentParameters.PrimaryColor;
            // Pixels whose source position falls off the surface become the primary colour made
            // fully transparent.
            background.A = 0; // фон
            
			// The copy survives only where a branch leaves a pixel unwritten, as when
			// nearest-neighbour rounding lands on Maxx or Maxy.
			for(sy = rect.Top; sy < rect.Bottom; sy++)
				for(sx = rect.Left; sx < rect.Right; sx++)
                    dst[sx, sy] = src[sx, sy];
            
            // Вращение и масштабирование
			for(sy = rect.Top; sy < rect.Bottom; sy++)
			{
				for(sx = rect.Left; sx < rect.Right; sx++)
				{
					// Rotates the offset from the centre by angle: with centre (50,50) and 90°,
					// pixel (60,50) gives dxx 50, dyy 60.
					dxx = ((sx - centervalx) * Math.Cos(angle)) - ((sy - centervaly) * Math.Sin(angle)) + centervalx;
					dyy = ((sx - centervalx) * Math.Sin(angle)) + ((sy - centervaly) * Math.Cos(angle)) + centervaly;
					// Dividing the offset by Scale enlarges the image for Scale above 1: Scale 2
					// turns (50,60) into (50,55). Scale 0 yields infinite or NaN coordinates,
					// which fail every range test and give background.
					xb = ((dxx - centervalx) / Scale) + centervalx;
					yb = ((dyy - centervaly) / Scale) + centervaly;
					
                    if (Resampling == Amount3Options.Amount3Option1) //бикубический
                    {
                        // Only the centre position is range-tested; neighbours that fall outside
                        // are handled below.
                        if(xb >= 0 && xb < Maxx && yb >= 0 && yb < Maxy)
                        {
							px = (int) xb;
							py = (int) yb;
							
							ColorBgra C = dst[sx, sy];
							A = 0;
        					R = 0;
        					G = 0;
        					B = 0;
							
							// The 4x4 neighbourhood from px-1 to px+2 keeps every distance within
							// [0, 2], and the kernel's outer piece reaches 0 at 2.
							for (dy = py - 1; dy <= py + 2; dy++)
								for (dx = px - 1; dx <= px + 2; dx++)
								{
									rx = Math.Abs(xb - dx);
									ry = Math.Abs(yb - dy);
									
									if (rx <= 1) GH = (Ca * (rx * rx * rx)) - (Cb * (rx * rx)) + 1;
                        			else GH = (Aeffect * (rx * rx * rx)) - (Cc * (rx * rx)) + (Cd * rx) - Ce;
                        			
                        			if (ry <= 1) GV = (Ca * ry * ry * ry) - (Cb * ry * ry) + 1;
                        			else GV = (Aeffect * ry * ry * ry) - (Cc * ry * ry) + (Cd * ry) - Ce;
									
									cx = dx;
									// A neighbour off the surface is replaced by column px or row
									// py, which the range test keeps inside; at px 0, dx -1 reads
									// column 0.
									if (cx < 0 || cx > Maxx - 1) cx = px;
									cy = dy;
									if (cy < 0 || cy > Maxy - 1) cy = py;
									
									A += src[cx, cy].A * GH * GV;
									R += src[cx, cy].R * GH * GV;
									G += src[cx, cy].G * GH * GV;
									B += src[cx, cy].B * GH * GV;
								}
							
							// Negative kernel lobes can push sums below 0 or above 255, so each
							// channel is clamped before the truncating byte cast.
							if (A > 254) A = 255;
							if (A < 0) A = 0;
							if (R > 254) R = 255;
							if (R < 0) R = 0;
							if (G > 254) G = 255;
							if (G < 0) G = 0;
							if (B > 254) B = 255;
							if (B < 0) B = 0;
							C.A = (byte) A;  
							C.R = (byte) R;  
							C.G = (byte) G;  
							C.B = (byte) B;
							dst[sx, sy] = C;  
                        }
                        else dst[sx, sy] = background;
                    }
                    
                    if (Resampling == Amount3Options.Amount3Option2) //билинейный
                    {
                        if(xb >= 0 && xb < Maxx && yb >= 0 && yb < Maxy)
                        {
							fx = (int) xb;
							if (fx < 0) fx = 0;
							assx = ((int) fx) + 1;
							// At the last column assx falls back to fx, so both horizontal samples
							// come from the same column; assy does the same at the last row.
							if (assx > Maxx - 1) assx = (int) fx;
							
							fy = (int) yb;
							if (fy < 0) fy = 0;
							assy = ((int) fy) + 1;
							if (assy > Maxy - 1) assy = (int) fy;
							
							// delx is the horizontal fraction and dely its complement; ffx and ffy
							// do the same vertically. With xb 10.25, C1 gets weight 0.75 and C2
							// 0.25.
							delx = xb - fx;
							dely = 1 - delx;
							
							ffx = yb - fy;
							ffy = 1 - ffx;
                            
							ColorBgra C = dst[sx, sy];
							
							ColorBgra C1 = src[(int)fx, (int)fy];
							ColorBgra C2 = src[assx, (int)fy];
							ColorBgra C3 = src[(int)fx, assy];
							ColorBgra C4 = src[assx, assy];
							
							// Weights sum to 1, so each blend stays within 0..255 and the byte
							// cast only drops the fraction.
							RPart1 = (C1.R * dely) + (C2.R * delx);
							RPart2 = (C3.R * dely) + (C4.R * delx);
							RPart = (RPart1 * ffy) + (RPart2 * ffx);
							C.R = (byte) RPart;
							
							GPart1 = (C1.G * dely) + (C2.G * delx);
							GPart2 = (C3.G * dely) + (C4.G * delx);
							GPart = (GPart1 * ffy) + (GPart2 * ffx);
							C.G = (byte) GPart;
							
							BPart1 = (C1.B * dely) + (C2.B * delx);
							BPart2 = (C3.B * dely) + (C4.B * delx);
							BPart = (BPart1 * ffy) + (BPart2 * ffx);
							C.B = (byte) BPart;
							
							APart1 = (C1.A * dely) + (C2.A * delx);
							APart2 = (C3.A * dely) + (C4.A * delx);
							APart = (APart1 * ffy) + (APart2 * ffx);
							C.A = (byte) APart;
							
							dst[sx, sy] = C;
						}
                        else dst[sx, sy] = background;
					}
					
					if (Resampling == Amount3Options.Amount3Option3) //ближайший соседний
                    {
                        if(xb >= 0 && xb < Maxx && yb >= 0 && yb < Maxy)
                        {
							// Math.Round rounds midpoints to even: 2.5 gives 2, 3.5 gives 4.
							rrx = Math.Round(xb);
							rry = Math.Round(yb);
							cx = (int) rrx;
							cy = (int) rry;
							// Rounding can reach Maxx or Maxy, as with xb = Maxx - 0.4; such
							// pixels keep the copied source value.
							if (cx >= 0 && cx < Maxx && cy >= 0 && cy < Maxy)
							{
								dst[sx, sy] = src[cx, cy];
							}
						}
                        else dst[sx, sy] = background;
					}
				}
            }
        }
	}
}
