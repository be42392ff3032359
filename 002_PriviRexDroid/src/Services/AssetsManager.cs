/*
 * Reads an embedded resource of this assembly as text, taking the first manifest name that ends
 * with fileName. Because this is a suffix match, "a.json" also matches "data.json", and no match
 * returns an empty string.
 */
using PriviRex.Droid.Services;
using PriviRex.Services;
using System.IO;
using System.Reflection;

[assembly: Xamarin.Forms.Dependency(typeof(AssetsManager))]
namespace PriviRex.Droid.Services
{
    public class AssetsManager : IAssetsManager
    {
        public string Get(string fileName)
        {
            var assembly = typeof(AssetsManager).GetTypeInfo().Assembly;
            var resources = assembly.GetManifestResourceNames();
            foreach (var resource in resources)
                if (resource.EndsWith(fileName))
                    using (StreamReader sr = new StreamReader(assembly.GetManifestResourceStream(resource)))
                    {
                        return sr.ReadToEnd();
                    }

            return "";
        }
    }
}
