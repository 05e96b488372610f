/*
 * Groups named parameters in a dictionary, together with an optional cached preview object.
 * Lookups by name go straight to the dictionary. Add rejects a duplicate name, while SetParameter
 * overwrites. Clone builds an independent copy of each parameter, and ToString renders a short
 * summary of the tone-mapping choice and main settings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DicomImport
{
    [DefaultMember("Item")]
    public class ParameterSet
    {
        /// <summary>
        /// Holds whatever preview was stored for this set; Clone does not copy it.
        /// </summary>
        public Object CachedPreview = null;

        private Dictionary<String, Core.Parameter> parameters = new Dictionary<String, Core.Parameter>();

        public ParameterSet()
        {
        }

        public Core.Parameter GetParameter(String name)
        {
            // A missing name throws KeyNotFoundException rather than returning null.
            return parameters[name];
        }

        public void SetParameter(String name, Core.Parameter value)
        {
            parameters[name] = value;
        }

        public static ParameterSet Clone(ParameterSet adjustments)
        {
            if (adjustments == null)
            {
                return null;
            }

            ParameterSet result = new ParameterSet();
            result.parameters.Clear();
            foreach (string key in adjustments.parameters.Keys)
            {
                // Each parameter goes through the copy constructor, so changing a clone's value
                // leaves the source untouched.
                result.parameters.Add(key, new Core.Parameter(adjustments.GetParameter(key)));
            }
            return result;
        }

        public void Add(String name, Core.Parameter value)
        {
            parameters.Add(name, value);
        }

        /// <summary>
        /// With TMOIndex 0, Strength 30, Lum 5, Gamma 100 and FillLight 20, this gives "FTB:  C30
        /// B5  CS100". With TMOIndex 1 it gives "DR:  D30  B5  CS100  SBU20". Any other TMOIndex
        /// adds no prefix and uses D.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            bool ftb = false;
            if (parameters.ContainsKey("TMOIndex") && parameters["TMOIndex"] != null)
            {
                if (parameters["TMOIndex"].GetIntValue() == 0)
                {
                    result += "FTB:";
                    ftb = true;
                }
                else if (parameters["TMOIndex"].GetIntValue() == 1)
                {
                    result += "DR:";
                }
            }
            if (parameters.ContainsKey("Strength") && parameters["Strength"] != null)
            {
                if (ftb)
                {
                    result += "  C" + parameters["Strength"].GetIntValue();
                }
                else
                {
                    result += "  D" + parameters["Strength"].GetIntValue();
                }
            }
            if (parameters.ContainsKey("Lum") && parameters["Lum"] != null)
            {
                result += "  B" + parameters["Lum"].GetIntValue();
            }
            if (parameters.ContainsKey("Gamma") && parameters["Gamma"] != null)
            {
                result += "  CS" + parameters["Gamma"].GetIntValue();
            }
            // FillLight is left out when the FTB operator is selected.
            if (parameters.ContainsKey("FillLight") && parameters["FillLight"] != null && !ftb)
            {
                result += "  SBU" + parameters["FillLight"].GetIntValue();
            }
            return result;
        }
    }
}
