/*
 * The program's strings for tests that reach its Properties.Resources. Under Mono a ResourceManager
 * over MyVScan.exe can't be made (it reads the assembly's attributes, and WPF's are not there), so
 * the strings are read straight from the embedded resources.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using MyVScan.Data;

namespace MyVScan.Tests
{
    class ProgramStrings : ResourceManager
    {
        readonly ResourceSet set = new ResourceSet(typeof(ConfigDataVM).Assembly.GetManifestResourceStream("MyVScan.Properties.Resources.resources"));

        public override string GetString(string name, CultureInfo culture) { return set.GetString(name); }

        /// <summary>Makes the program's Resources class read its strings through one.</summary>
        public static void Install()
        {
            typeof(ConfigDataVM).Assembly.GetType("MyVScan.Properties.Resources").GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ProgramStrings());
        }
    }
}
