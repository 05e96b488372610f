/*
 * Describes one adjustable integer setting: its name, default, range and a NeedsUpdate flag.
 * Static factories build each known setting. Some take their default and bounds from shared
 * context values, others use fixed numbers. The copy constructor duplicates every field, including
 * the current value. Values are stored as whole numbers and read back either as-is or divided by
 * 100.
 */
namespace Core
{
    public class Parameter
    {
        public readonly string Name;
        public readonly int Default;
        public readonly int Maximum;
        public readonly int Minimum;
        public readonly double Scale;
        protected int Value;
        /// <summary>
        /// Set true at construction and carried over by the copy constructor; ApplySettings clears
        /// it once the change is rendered.
        /// </summary>
        public bool NeedsUpdate;

        public static Parameter CreateTmoIndex()
        {
            // Arguments are name, default, maximum, minimum, so this setting ranges from 0 to 1.
            return new Parameter("TMOIndex", Imaging2.ImageState.Context.toneMappingOperator.GetValue(), 1, 0);
        }

        public static Parameter CreateStrength()
        {
            return new Parameter("Strength", Imaging2.ImageState.Context.strengthOrContrast.GetValue(), Imaging2.ImageState.Context.MaximumStrength, Imaging2.ImageState.Context.MinimumStrength);
        }

        public static Parameter CreateGamma()
        {
            return new Parameter("Gamma", Imaging2.ImageState.Context.saturation.GetValue(), Imaging2.ImageState.Context.MaximumGamma, Imaging2.ImageState.Context.MinimumGamma);
        }

        public static Parameter CreateLum()
        {
            return new Parameter("Lum", Imaging2.ImageState.Context.brightness.GetValue(), Imaging2.ImageState.Context.MaximumLum, Imaging2.ImageState.Context.MinimumLum);
        }

        public static Parameter CreateFillLight()
        {
            return new Parameter("FillLight", Imaging2.ImageState.Context.fillLight.GetValue(), Imaging2.ImageState.Context.MaximumFillLight, Imaging2.ImageState.Context.MinimumFillLight);
        }

        public static Parameter CreateBlackPoint()
        {
            // BlackPoint starts at 0 and WhitePoint at 255, both within 0 to 255.
            return new Parameter("BlackPoint", 0, 255, 0);
        }

        public static Parameter CreateWhitePoint()
        {
            return new Parameter("WhitePoint", 255, 255, 0);
        }

        /// <summary>
        /// The three channel-balance settings share a range of -50 to 50 and start at 0.
        /// </summary>
        public static Parameter CreateCBRed()
        {
            return new Parameter("CBRed", 0, 50, -50);
        }

        public static Parameter CreateCBGreen()
        {
            return new Parameter("CBGreen", 0, 50, -50);
        }

        public static Parameter CreateCBBlue()
        {
            return new Parameter("CBBlue", 0, 50, -50);
        }

        private Parameter()
        {
        }

        /// <summary>
        /// Copies every field, so NeedsUpdate and the current Value carry over; ParameterSet.Clone
        /// depends on this.
        /// </summary>
        public Parameter(Parameter adjustment)
        {
            Name = adjustment.Name;
            Default = adjustment.Default;
            Scale = adjustment.Scale;
            Minimum = adjustment.Minimum;
            Maximum = adjustment.Maximum;
            NeedsUpdate = adjustment.NeedsUpdate;
            Value = adjustment.Value;
        }

        /// <summary>
        /// Maximum comes before minimum in this signature, unlike the field order.
        /// </summary>
        private Parameter(string name, int defaultValue, int maximum, int minimum)
        {
            Name = name;
            Default = defaultValue;
            // Scale derives from the default only, so a default of 50 gives 0.5. Later SetValue
            // calls leave it unchanged.
            Scale = Default / 100.0;
            Minimum = minimum;
            Maximum = maximum;
            NeedsUpdate = true;
            Value = Default;
        }

        /// <summary>
        /// No clamping is done: any int is stored, even outside Minimum to Maximum.
        /// </summary>
        public void SetValue(int newValue)
        {
            Value = newValue;
        }

        public int GetIntValue()
        {
            return Value;
        }

        public float GetFloatValue()
        {
            // Float division by 100, e.g. 35 gives 0.35 and -7 gives -0.07.
            return Value / 100.0f;
        }
    }
}
