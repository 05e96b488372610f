using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using ToneMapping;
using Xunit;

namespace HdrToneMapping.Tests
{
    public class ResourcesTests
    {
        // The toolbars and buttons take their icons from hdr.Properties.Resources, the tone-mapping
        // window its icon from its own resources and the slider its thumb from the manifest; a name
        // missing from the build makes the window fail to open or show a button without its icon.
        [Fact]
        public void EveryImageTheWindowsShowIsInTheProgram()
        {
            PropertyInfo[] properties = typeof(hdr.Properties.Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic);
            int bitmaps = 0;
            foreach (PropertyInfo property in properties)
            {
                if (property.PropertyType != typeof(Bitmap))
                    continue;
                Assert.True(property.GetValue(null) is Bitmap, property.Name);
                bitmaps++;
            }
            Assert.True(bitmaps > 0);

            Assert.IsType<Icon>(new ComponentResourceManager(typeof(ToneMapForm)).GetObject("$this.Icon"));
            using (new GradientSlider())
            {
            }
        }
    }
}
