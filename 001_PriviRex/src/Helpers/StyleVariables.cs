/*
 * Shared color value: black at alpha 0.5. The field is static and not readonly, so a change to it
 * is seen everywhere it is read.
 */
using Xamarin.Forms;

namespace PriviRex.Helpers
{
    public class StyleVariables
    {
        public static Color DarkTransparency = new Color(0.0, 0.0, 0.0, 0.5);
    }
}
