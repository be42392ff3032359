/*
 * Holds the name, definition and action name of one available request transition.
 */
namespace PriviRex.ViewModels
{
    public class ActionViewModel
    {
        public string Definition { get; set; }

        public string Name { get; set; }

        public string ActionName { get; set; }
    }
}
