/*
 * Data holder for one school's listing; every field except the id is text.
 */
namespace PriviRex.ViewModels
{
    public class SchoolBaseViewModel
    {
        public long SchoolId { get; set; }        
        public string Title { get; set; }
        public string WebSite { get; set; }
        public string Phone { get; set; }
        public string Languages { get; set; }
        public string Address { get; set; }
        public string FreePlace { get; set; }
    }
}
